using System;
using System.Globalization;
using System.IO;
using System.Resources;

namespace BraleVex
{
    /// <summary>
    /// The console's own content (Courier_New_8pt, blank), built by the content build and embedded in
    /// BraleVex.dll; GetObject gives an asset's .xnb bytes for ResourceContentManager.
    /// </summary>
    internal class Resources
    {
        private class EmbeddedContent : ResourceManager
        {
            public override object GetObject(string name)
            {
                return GetObject(name, null);
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("BraleVex." + name))
                {
                    if (stream == null)
                        return null;
                    MemoryStream bytes = new MemoryStream();
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }

        private static ResourceManager m_pResourceManager = new EmbeddedContent();

        internal static ResourceManager ResourceManager
        {
            get { return m_pResourceManager; }
        }
    }
}
