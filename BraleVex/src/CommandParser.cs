/*
 * Splits a command line into a name and argument list on spaces, honoring double quotes and
 * backslash escapes. Parse resets the shared state and feeds each character to HandleChar, which
 * builds the current token in a buffer. MoveTempString flushes that buffer: the first flush
 * becomes the name, and later non-empty ones become arguments.
 */
using System;
using System.Collections.Generic;

namespace BraleVex
{
	public class CommandParser
	{
		private string m_sCommand;
		private string m_sTemp;
		private string m_sCommandName;
		private bool m_bIsQuoted;
		private bool m_bIsEscaped;
		private bool m_bNameDone;
		private bool m_bShouldAddLast;
		private List<string> m_lArgs;
		public CommandParser(string str)
		{
			m_sCommand = str;
		}

		public bool Parse(out string name, out List<string> args)
		{
			char separator = ' ';
			m_lArgs = new List<string>();
			name = "";

			//Fast processing
			if (m_sCommand.IndexOf(separator) == -1)
			{
				// With no space present, the whole string is taken as the name verbatim, with any
				// quotes and backslashes kept, and args is empty.
				name = m_sCommand;
				args = m_lArgs;
				return true;
			}

			m_sTemp = "";
			m_bIsEscaped = false;
			m_bIsQuoted = false;
			m_bNameDone = false;
			m_bShouldAddLast = true;
			for (int i = 0; i < m_sCommand.Length; i += 1)
			{
				if (!HandleChar(m_sCommand[i]))
				{
					args = m_lArgs;
					return false;
				}
			}
			if (m_bShouldAddLast)
				MoveTempString();
			args = m_lArgs;
			name = m_sCommandName;
			return true;
		}

		private bool HandleChar(char chr)
		{
			char separator = ' ';
			char escape = '\\';
			char quote = '"';
			if (chr == separator)
			{
				if (!m_bIsQuoted)
				{
					MoveTempString();
				}
				else
				{
					m_sTemp += separator;
					m_bShouldAddLast = true;
				}
			}
			else if (chr == quote)
			{
				if (m_bIsEscaped)
				{
					m_sTemp += quote;
					m_bIsEscaped = false;
					m_bShouldAddLast = true;
				}
				else if (m_bIsQuoted)
				{
					MoveTempString();
					m_bIsQuoted = false;
				}
				else
				{
					m_bIsQuoted = true;
				}
			}
			else if (chr == escape)
			{
				if (m_bIsEscaped)
				{
					m_sTemp += escape;
					m_bIsEscaped = false;
					m_bShouldAddLast = true;
				}
				else
				{
					m_bIsEscaped = true;
				}
			}
			else
			{
				if (m_bIsEscaped)
				{
					// A backslash may only precede a quote or another backslash; "\n" makes Parse
					// return false with an empty name.
					return false;
				}
				m_sTemp += chr;
				m_bShouldAddLast = true;
			}
			return true;
		}

		private void MoveTempString()
		{
			if (m_bNameDone)
			{
				// Empty tokens from repeated spaces or an empty "" pair are dropped.
				if (m_sTemp.Length != 0)
					m_lArgs.Add(m_sTemp);
			}
			else
			{
				// The first flush sets the name even when empty, so a leading space yields the
				// name "".
				m_sCommandName = m_sTemp;
				m_bNameDone = true;
			}
			m_bShouldAddLast = false;
			m_sTemp = "";
		}

	}
}
