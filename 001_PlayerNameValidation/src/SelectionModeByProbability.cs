using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Draws a name at random by weight (BalanceInfo.xml PlatformProbabilityConfig): each Item has a
/// weight per difficulty level (Probability, index = level; the last weight repeats, an item without
/// weights weighs 1).
/// </summary>
[Serializable]
public class SelectionModeByProbability : SelectionModBase
{
	[Serializable]
	public class Item
	{
		[XmlAttribute]
		public string Name;
		public StringArray Probability;

		public float GetWeight(int iLevel)
		{
			string[] vList = (Probability != null) ? Probability.List : null;
			if (vList == null || vList.Length == 0)
			{
				return 1f;
			}
			return Probability.GetFloatValue(Mathf.Clamp(iLevel, 0, vList.Length - 1), 0f);
		}
	}

	public Item[] ItemList;

	public override string GetNext(int iLevel)
	{
		if (ItemList == null)
		{
			return null;
		}

		List<Item> vItems = new List<Item>();
		foreach (Item pItem in ItemList)
		{
			if (pItem != null && IsAllowed(pItem.Name))
			{
				vItems.Add(pItem);
			}
		}
		if (vItems.Count == 0)
		{
			return null;
		}

		float[] vWeights = new float[vItems.Count];
		for (int i = 0; i < vItems.Count; i++)
		{
			vWeights[i] = vItems[i].GetWeight(iLevel);
		}
		return vItems[GetProbabilityIndex(vWeights, m_sName)].Name;
	}

	/// <summary>
	/// Draws an index with chance proportional to its weight (weights of 0 or less are never drawn).
	/// When no weight is positive every index is equally likely; an empty list gives -1.
	/// </summary>
	public static int GetProbabilityIndex(float[] vProbabilities, string sName)
	{
		if (vProbabilities == null || vProbabilities.Length == 0)
		{
			Debug.LogError("SelectionModeByProbability [" + sName + "]: no probabilities to draw from");
			return -1;
		}

		float fTotal = 0f;
		foreach (float fProbability in vProbabilities)
		{
			if (fProbability > 0f)
			{
				fTotal += fProbability;
			}
		}
		if (fTotal <= 0f)
		{
			Debug.LogWarning("SelectionModeByProbability [" + sName + "]: every probability is 0, drawing evenly");
			return UnityEngine.Random.Range(0, vProbabilities.Length);
		}

		float fRandom = UnityEngine.Random.Range(0f, fTotal);
		int iLast = 0;
		for (int i = 0; i < vProbabilities.Length; i++)
		{
			if (vProbabilities[i] <= 0f)
			{
				continue;
			}
			if (fRandom < vProbabilities[i])
			{
				return i;
			}
			fRandom -= vProbabilities[i];
			iLast = i;
		}
		// Only reached when the draw hits the total exactly.
		return iLast;
	}
}
