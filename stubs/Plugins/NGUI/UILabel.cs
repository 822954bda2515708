// Stand-in for the NGUI plug-in: a text widget. It keeps its text and lays out nothing, so the
// processed text is the text itself and the whole label is one tap area: a tap anywhere on it
// finds the first [url=...] link of an encoded text.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected bool mEncoding = true;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set { mEncoding = value; }
	}

	public string processedText
	{
		get { return mText; }
	}

	public string GetUrlAtPosition(Vector3 worldPos)
	{
		if (!mEncoding || string.IsNullOrEmpty(mText))
		{
			return null;
		}
		int iStart = mText.IndexOf("[url=", System.StringComparison.OrdinalIgnoreCase);
		if (iStart < 0)
		{
			return null;
		}
		iStart += 5;
		int iEnd = mText.IndexOf(']', iStart);
		return iEnd > iStart ? mText.Substring(iStart, iEnd - iStart) : null;
	}

	// Length of the NGUI encoding tag ([-], [b], [/url], [url=...], [ff0000], ...) at index, or 0.
	public static int SymbolLength(string text, int index)
	{
		if (index >= text.Length || text[index] != '[')
		{
			return 0;
		}
		int iEnd = text.IndexOf(']', index + 1);
		if (iEnd < 0)
		{
			return 0;
		}
		string sTag = text.Substring(index + 1, iEnd - index - 1).ToLowerInvariant();
		switch (sTag)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url":
				return iEnd - index + 1;
		}
		if (sTag.StartsWith("url="))
		{
			return iEnd - index + 1;
		}
		if (sTag.Length == 6 || sTag.Length == 8)
		{
			for (int i = 0; i < sTag.Length; ++i)
			{
				if (System.Uri.IsHexDigit(sTag[i]) == false)
				{
					return 0;
				}
			}
			return iEnd - index + 1;
		}
		return 0;
	}
}
