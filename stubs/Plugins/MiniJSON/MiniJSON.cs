// Stand-in for the MiniJSON plug-in, which the framework carries in its own namespace
// (callers write Solmevio.JSON.MiniJSON, JSON.MiniJSON or MiniJSON under "using Solmevio.JSON;").
// It is the project's one JSON reader and writer: objects read as Dictionary<string, object>,
// arrays as List<object>, whole numbers as long, other numbers as double; LegacyMiniJSON and
// JsonObjectHelper hand on to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Solmevio.JSON
{
	public static class MiniJSON
	{
		#region Public interface

		/// <summary>
		/// Reads JSON text; null when the text is null or not valid JSON.
		/// </summary>
		public static object Deserialize(string sJson)
		{
			if (sJson == null)
			{
				return null;
			}

			try
			{
				Reader pReader = new Reader(sJson);
				object pValue = pReader.ReadValue();
				pReader.SkipWhiteSpace();
				// Text left over after the first value makes the whole read null here, while
				// MiniJSON's own parser returns that first value and ignores whatever follows it.
				return pReader.AtEnd ? pValue : null;
			}
			catch (FormatException)
			{
				return null;
			}
		}

		public static object JsonDecode(string sJson)
		{
			return Deserialize(sJson);
		}

		/// <summary>
		/// Writes dictionaries (Hashtable too) as objects, other collections as arrays, enums by
		/// name and any other object as the string of its ToString().
		/// </summary>
		public static string Serialize(object pValue)
		{
			StringBuilder pBuilder = new StringBuilder();
			Write(pBuilder, pValue);
			return pBuilder.ToString();
		}

		public static string JsonEncode(object pValue)
		{
			return Serialize(pValue);
		}

		#endregion
		#region Writing

		private static void Write(StringBuilder pBuilder, object pValue)
		{
			if (pValue == null)
			{
				pBuilder.Append("null");
			}
			else if (pValue is string || pValue is char || pValue is Enum)
			{
				WriteString(pBuilder, pValue.ToString());
			}
			else if (pValue is bool)
			{
				pBuilder.Append((bool)pValue ? "true" : "false");
			}
			else if (pValue is IDictionary)
			{
				bool bFirst = true;
				pBuilder.Append('{');
				foreach (DictionaryEntry pEntry in (IDictionary)pValue)
				{
					pBuilder.Append(bFirst ? "" : ",");
					WriteString(pBuilder, pEntry.Key.ToString());
					pBuilder.Append(':');
					Write(pBuilder, pEntry.Value);
					bFirst = false;
				}
				pBuilder.Append('}');
			}
			else if (pValue is IEnumerable)
			{
				bool bFirst = true;
				pBuilder.Append('[');
				foreach (object pItem in (IEnumerable)pValue)
				{
					pBuilder.Append(bFirst ? "" : ",");
					Write(pBuilder, pItem);
					bFirst = false;
				}
				pBuilder.Append(']');
			}
			else if (pValue is float)
			{
				pBuilder.Append(((float)pValue).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (pValue is double || pValue is decimal)
			{
				pBuilder.Append(Convert.ToDouble(pValue, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (pValue is sbyte || pValue is byte || pValue is short || pValue is ushort
				|| pValue is int || pValue is uint || pValue is long || pValue is ulong)
			{
				pBuilder.Append(Convert.ToString(pValue, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(pBuilder, pValue.ToString());
			}
		}

		private static void WriteString(StringBuilder pBuilder, string sText)
		{
			pBuilder.Append('"');
			foreach (char c in sText)
			{
				switch (c)
				{
					case '"': pBuilder.Append("\\\""); break;
					case '\\': pBuilder.Append("\\\\"); break;
					case '\b': pBuilder.Append("\\b"); break;
					case '\f': pBuilder.Append("\\f"); break;
					case '\n': pBuilder.Append("\\n"); break;
					case '\r': pBuilder.Append("\\r"); break;
					case '\t': pBuilder.Append("\\t"); break;
					default:
						if (c < ' ')
						{
							pBuilder.Append("\\u").Append(((int)c).ToString("x4"));
						}
						else
						{
							pBuilder.Append(c);
						}
						break;
				}
			}
			pBuilder.Append('"');
		}

		#endregion
		#region Reading

		private class Reader
		{
			private readonly string m_sJson;
			private int m_iPosition;

			public Reader(string sJson)
			{
				m_sJson = sJson;
			}

			public bool AtEnd
			{
				get { return m_iPosition >= m_sJson.Length; }
			}

			public void SkipWhiteSpace()
			{
				while (!AtEnd && char.IsWhiteSpace(m_sJson[m_iPosition]))
				{
					m_iPosition++;
				}
			}

			public object ReadValue()
			{
				SkipWhiteSpace();
				if (AtEnd)
				{
					throw new FormatException("JSON ends early");
				}

				char c = m_sJson[m_iPosition];
				switch (c)
				{
					case '{': return ReadObject();
					case '[': return ReadArray();
					case '"': return ReadString();
				}

				if (c == '-' || char.IsDigit(c))
				{
					return ReadNumber();
				}

				if (Accept("true")) return true;
				if (Accept("false")) return false;
				if (Accept("null")) return null;

				throw new FormatException("unexpected '" + c + "' at " + m_iPosition);
			}

			private Dictionary<string, object> ReadObject()
			{
				Dictionary<string, object> dObject = new Dictionary<string, object>();
				m_iPosition++;
				SkipWhiteSpace();
				if (Accept("}"))
				{
					return dObject;
				}

				do
				{
					SkipWhiteSpace();
					if (AtEnd || m_sJson[m_iPosition] != '"')
					{
						throw new FormatException("object key expected at " + m_iPosition);
					}

					string sKey = ReadString();
					SkipWhiteSpace();
					Expect(":");
					// A repeated key keeps the last value.
					dObject[sKey] = ReadValue();
					SkipWhiteSpace();
				}
				while (Accept(","));

				Expect("}");
				return dObject;
			}

			private List<object> ReadArray()
			{
				List<object> lArray = new List<object>();
				m_iPosition++;
				SkipWhiteSpace();
				if (Accept("]"))
				{
					return lArray;
				}

				do
				{
					lArray.Add(ReadValue());
					SkipWhiteSpace();
				}
				while (Accept(","));

				Expect("]");
				return lArray;
			}

			private string ReadString()
			{
				StringBuilder pBuilder = new StringBuilder();
				m_iPosition++;

				while (true)
				{
					if (AtEnd)
					{
						throw new FormatException("string not closed");
					}

					char c = m_sJson[m_iPosition++];
					if (c == '"')
					{
						return pBuilder.ToString();
					}

					if (c != '\\')
					{
						pBuilder.Append(c);
						continue;
					}

					if (AtEnd)
					{
						throw new FormatException("string not closed");
					}

					char cEscape = m_sJson[m_iPosition++];
					switch (cEscape)
					{
						case 'b': pBuilder.Append('\b'); break;
						case 'f': pBuilder.Append('\f'); break;
						case 'n': pBuilder.Append('\n'); break;
						case 'r': pBuilder.Append('\r'); break;
						case 't': pBuilder.Append('\t'); break;
						case 'u':
							int iCode;
							if (m_iPosition + 4 > m_sJson.Length
								|| !int.TryParse(m_sJson.Substring(m_iPosition, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out iCode))
							{
								throw new FormatException("bad \\u escape at " + m_iPosition);
							}
							pBuilder.Append((char)iCode);
							m_iPosition += 4;
							break;
						default: pBuilder.Append(cEscape); break;
					}
				}
			}

			private object ReadNumber()
			{
				int iStart = m_iPosition;
				while (!AtEnd && "+-0123456789.eE".IndexOf(m_sJson[m_iPosition]) >= 0)
				{
					m_iPosition++;
				}

				string sNumber = m_sJson.Substring(iStart, m_iPosition - iStart);
				long iValue;
				double fValue;

				if (sNumber.IndexOfAny(new char[] { '.', 'e', 'E' }) < 0
					&& long.TryParse(sNumber, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out iValue))
				{
					return iValue;
				}

				if (double.TryParse(sNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue))
				{
					return fValue;
				}

				throw new FormatException("bad number '" + sNumber + "'");
			}

			private bool Accept(string sToken)
			{
				if (string.CompareOrdinal(m_sJson, m_iPosition, sToken, 0, sToken.Length) == 0)
				{
					m_iPosition += sToken.Length;
					return true;
				}

				return false;
			}

			private void Expect(string sToken)
			{
				if (!Accept(sToken))
				{
					throw new FormatException("'" + sToken + "' expected at " + m_iPosition);
				}
			}
		}

		#endregion
	}
}
