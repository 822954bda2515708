using System;

/// <summary>
/// One key and its value, for dictionaries kept in serialized data as lists of pairs.
/// </summary>
[Serializable]
public class KeyValueData
{
	public string Key;
	public string Value;

	public KeyValueData(string sKey, string sValue)
	{
		Key = sKey;
		Value = sValue;
	}
}
