// Stand-in for the NGUI plug-in: an atlas, reduced to the names of the sprites it holds (there
// are no images).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] protected List<string> mSprites = new List<string>();

	// The sprite names starting with the prefix (all when it is empty), sorted.
	public BetterList<string> GetListOfSprites(string match)
	{
		BetterList<string> list = new BetterList<string>();
		for (int i = 0; i < mSprites.Count; ++i)
		{
			string sName = mSprites[i];
			if (!string.IsNullOrEmpty(sName) && (string.IsNullOrEmpty(match) || sName.StartsWith(match, System.StringComparison.OrdinalIgnoreCase)))
			{
				list.Add(sName);
			}
		}
		list.Sort(string.CompareOrdinal);
		return list;
	}
}
