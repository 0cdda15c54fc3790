// Stands in for MiniJSON (Calvin Rien): reads JSON text into Dictionary<string, object>,
// List<object>, long (integers), double (other numbers), string, bool and null.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		// Returns null when the text is not JSON.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;

			Parser parser = new Parser(json);
			object value;
			if (!parser.TryValue(out value))
				return null;
			parser.SkipWhitespace();
			return parser.AtEnd ? value : null;
		}

		private sealed class Parser
		{
			private readonly string m_Json;
			private int m_Index;

			public Parser(string json)
			{
				m_Json = json;
			}

			public bool AtEnd
			{
				get { return m_Index >= m_Json.Length; }
			}

			public void SkipWhitespace()
			{
				while (!AtEnd && char.IsWhiteSpace(m_Json[m_Index]))
					m_Index++;
			}

			public bool TryValue(out object value)
			{
				value = null;
				SkipWhitespace();
				if (AtEnd)
					return false;

				char c = m_Json[m_Index];
				switch (c)
				{
					case '{':
						return TryObject(out value);
					case '[':
						return TryArray(out value);
					case '"':
						{
							string s;
							bool ok = TryString(out s);
							value = s;
							return ok;
						}
					case 't':
						value = true;
						return TryWord("true");
					case 'f':
						value = false;
						return TryWord("false");
					case 'n':
						value = null;
						return TryWord("null");
					default:
						if (c == '-' || (c >= '0' && c <= '9'))
							return TryNumber(out value);
						return false;
				}
			}

			private bool TryWord(string word)
			{
				if (string.CompareOrdinal(m_Json, m_Index, word, 0, word.Length) != 0)
					return false;
				m_Index += word.Length;
				return true;
			}

			private bool TryObject(out object value)
			{
				value = null;
				Dictionary<string, object> dict = new Dictionary<string, object>();
				m_Index++;
				SkipWhitespace();
				if (!AtEnd && m_Json[m_Index] == '}')
				{
					m_Index++;
					value = dict;
					return true;
				}

				while (true)
				{
					SkipWhitespace();
					string key;
					if (AtEnd || m_Json[m_Index] != '"' || !TryString(out key))
						return false;
					SkipWhitespace();
					if (AtEnd || m_Json[m_Index] != ':')
						return false;
					m_Index++;

					object item;
					if (!TryValue(out item))
						return false;
					dict[key] = item;

					SkipWhitespace();
					if (AtEnd)
						return false;
					char c = m_Json[m_Index++];
					if (c == '}')
						break;
					if (c != ',')
						return false;
				}
				value = dict;
				return true;
			}

			private bool TryArray(out object value)
			{
				value = null;
				List<object> list = new List<object>();
				m_Index++;
				SkipWhitespace();
				if (!AtEnd && m_Json[m_Index] == ']')
				{
					m_Index++;
					value = list;
					return true;
				}

				while (true)
				{
					object item;
					if (!TryValue(out item))
						return false;
					list.Add(item);

					SkipWhitespace();
					if (AtEnd)
						return false;
					char c = m_Json[m_Index++];
					if (c == ']')
						break;
					if (c != ',')
						return false;
				}
				value = list;
				return true;
			}

			private bool TryString(out string value)
			{
				value = null;
				StringBuilder sb = new StringBuilder();
				m_Index++;
				while (!AtEnd)
				{
					char c = m_Json[m_Index++];
					if (c == '"')
					{
						value = sb.ToString();
						return true;
					}
					if (c != '\\')
					{
						sb.Append(c);
						continue;
					}

					if (AtEnd)
						return false;
					c = m_Json[m_Index++];
					switch (c)
					{
						case '"':
						case '\\':
						case '/':
							sb.Append(c);
							break;
						case 'b':
							sb.Append('\b');
							break;
						case 'f':
							sb.Append('\f');
							break;
						case 'n':
							sb.Append('\n');
							break;
						case 'r':
							sb.Append('\r');
							break;
						case 't':
							sb.Append('\t');
							break;
						case 'u':
							{
								int code;
								if (m_Index + 4 > m_Json.Length
									|| !int.TryParse(m_Json.Substring(m_Index, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code))
									return false;
								sb.Append((char)code);
								m_Index += 4;
								break;
							}
						default:
							return false;
					}
				}
				return false;
			}

			private bool TryNumber(out object value)
			{
				value = null;
				int start = m_Index;
				bool isInteger = true;
				while (!AtEnd)
				{
					char c = m_Json[m_Index];
					if (c == '.' || c == 'e' || c == 'E')
						isInteger = false;
					else if (!(c == '-' || c == '+' || (c >= '0' && c <= '9')))
						break;
					m_Index++;
				}

				string text = m_Json.Substring(start, m_Index - start);
				if (isInteger)
				{
					long l;
					if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					{
						value = l;
						return true;
					}
				}

				double d;
				if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return false;
				value = d;
				return true;
			}
		}
	}
}
