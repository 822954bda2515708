using System;
using System.Xml.Serialization;

/// <summary>
/// One layout of pickups and obstacles for a platform (PlatformPickup.xml), drawn by its weight at
/// the current difficulty level.
/// </summary>
[Serializable]
public class ConfigData
{
	[XmlAttribute]
	public string Name;
	public StringArray Probability;
	public PickupData[] PickupDataList;

	/// <summary>
	/// The weight at that level; a level without one weighs fDefault.
	/// </summary>
	public float GetProbabilityValueAt(int iLevel, float fDefault)
	{
		if (Probability == null)
		{
			return fDefault;
		}
		return Probability.GetFloatValue(iLevel, fDefault);
	}
}
