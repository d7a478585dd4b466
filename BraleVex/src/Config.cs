using System;
using System.Collections;

namespace BraleVex
{
    /// <summary>
    /// The name/value pairs of the saved CVars, as SaveConfig writes them with XmlSerializer.
    /// </summary>
    public class Config
    {
        public DictionaryEntry[] m_lCvars;

        public Config()
        {
            m_lCvars = new DictionaryEntry[0];
        }

        public Config(DictionaryEntry[] cvars)
        {
            m_lCvars = cvars;
        }
    }
}
