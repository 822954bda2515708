using System;
using System.Xml.Serialization;

/// <summary>
/// One difficulty level of a run (BalanceInfo.xml, PlatformGeneralData.LevelList): it lasts until the
/// run reaches MinDistance metres, and platforms are spaced between MinPlatformDistance and
/// MaxPlatformDistance. Name picks a platform selector of that name, if one exists.
/// </summary>
[Serializable]
public class LevelData
{
	[XmlAttribute]
	public string Name = string.Empty;
	[XmlAttribute]
	public int MinDistance;
	[XmlAttribute]
	public float MinPlatformDistance;
	[XmlAttribute]
	public float MaxPlatformDistance;
}
