// Stand-in for the NGUI plug-in: NGUI's own localization (the project's texts go through its own
// Lokaki system). The known languages are the header of the "Localization" text asset in
// Resources (a CSV: KEY,English,French,...), none when there is no such asset. The chosen
// language is kept in PlayerPrefs ("Language"), and changing it sends OnLocalize through every UI
// root.
using UnityEngine;

public static class Localization
{
	static bool mLoaded;
	static string[] mLanguages;
	static string mLanguage;

	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			if (string.IsNullOrEmpty(mLanguage))
			{
				Load();
				string sDefault = mLanguages != null && mLanguages.Length > 0 ? mLanguages[0] : "English";
				mLanguage = PlayerPrefs.GetString("Language", sDefault);
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage)
			{
				return;
			}
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			UIRoot[] roots = UIRoot.list.ToArray();
			for (int i = 0; i < roots.Length; ++i)
			{
				if (roots[i] != null)
				{
					roots[i].BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	static void Load()
	{
		if (mLoaded)
		{
			return;
		}
		mLoaded = true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}
		string sHeader = asset.text.Split('\n')[0].Trim('\r', '\uFEFF');
		string[] columns = sHeader.Split(',');
		if (columns.Length < 2)
		{
			return;
		}
		mLanguages = new string[columns.Length - 1];
		for (int i = 1; i < columns.Length; ++i)
		{
			mLanguages[i - 1] = columns[i].Trim().Trim('"');
		}
	}
}
