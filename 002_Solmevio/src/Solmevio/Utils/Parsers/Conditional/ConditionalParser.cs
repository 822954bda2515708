using System;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

namespace Solmevio.Utils.Parsers.Conditional
{
	/// <summary>
	/// The parser the coroutine trees use: a boolean expression of words ("true", "True", "TRUE",
	/// "T", the same for false), "!", "and", "or" and parentheses. "!" binds tightest, then "and",
	/// then "or". A number counts as true unless it is 0, and any other word (a context value that
	/// is not a bool) counts as true, since an unknown name was already written as False. An empty
	/// expression is true; a malformed one is logged and is false.
	/// </summary>
	public class ConditionalParser : IConditionalParser
	{
		#region Fields

		private List<string> m_lTokens;

		private int m_iPosition;

		#endregion
		#region IConditionalParser

		public bool Parse(string sExpression)
		{
			m_lTokens = Tokenize(sExpression);
			m_iPosition = 0;

			if (m_lTokens.Count == 0)
			{
				return true;
			}

			try
			{
				bool bResult = ParseOr();
				if (m_iPosition < m_lTokens.Count)
				{
					throw new FormatException("unexpected '" + m_lTokens[m_iPosition] + "'");
				}

				return bResult;
			}
			catch (FormatException pException)
			{
				Debug.LogError("[ConditionalParser] Cannot evaluate \"" + sExpression + "\": " + pException.Message);
				return false;
			}
		}

		#endregion
		#region Private methods

		/// <summary>
		/// Words are split at white space; "(", ")" and "!" are words of their own even when
		/// written against a neighbour, as in "(True".
		/// </summary>
		private static List<string> Tokenize(string sExpression)
		{
			List<string> lTokens = new List<string>();
			int iStart = -1;
			sExpression = sExpression ?? string.Empty;

			for (int i = 0; i <= sExpression.Length; i++)
			{
				char c = i < sExpression.Length ? sExpression[i] : ' ';
				bool bSymbol = c == '(' || c == ')' || c == '!';

				if (char.IsWhiteSpace(c) || bSymbol)
				{
					if (iStart >= 0)
					{
						lTokens.Add(sExpression.Substring(iStart, i - iStart));
						iStart = -1;
					}

					if (bSymbol)
					{
						lTokens.Add(c.ToString());
					}
				}
				else if (iStart < 0)
				{
					iStart = i;
				}
			}

			return lTokens;
		}

		private bool ParseOr()
		{
			bool bResult = ParseAnd();
			while (Accept("or"))
			{
				// Both sides are always parsed, so the position moves past the right-hand side.
				bool bRight = ParseAnd();
				bResult = bResult || bRight;
			}

			return bResult;
		}

		private bool ParseAnd()
		{
			bool bResult = ParseNot();
			while (Accept("and"))
			{
				bool bRight = ParseNot();
				bResult = bResult && bRight;
			}

			return bResult;
		}

		private bool ParseNot()
		{
			if (Accept("!"))
			{
				return !ParseNot();
			}

			if (Accept("("))
			{
				bool bResult = ParseOr();
				if (!Accept(")"))
				{
					throw new FormatException("missing ')'");
				}

				return bResult;
			}

			if (m_iPosition >= m_lTokens.Count)
			{
				throw new FormatException("expression ends early");
			}

			string sWord = m_lTokens[m_iPosition++];
			switch (sWord.ToLowerInvariant())
			{
				case "true":
				case "t":
					return true;
				case "false":
				case "f":
					return false;
				case "and":
				case "or":
				case ")":
					throw new FormatException("unexpected '" + sWord + "'");
			}

			double fNumber;
			if (double.TryParse(sWord, NumberStyles.Float, CultureInfo.InvariantCulture, out fNumber))
			{
				return fNumber != 0;
			}

			return true;
		}

		private bool Accept(string sWord)
		{
			if (m_iPosition < m_lTokens.Count && string.Equals(m_lTokens[m_iPosition], sWord, StringComparison.OrdinalIgnoreCase))
			{
				m_iPosition++;
				return true;
			}

			return false;
		}

		#endregion
	}
}
