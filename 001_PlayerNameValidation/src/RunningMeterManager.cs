using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The collectables unlocked by running distance (those with a RunningMeter handler in the scene),
/// in collectable order, and which of them is being worked on.
/// </summary>
public static class RunningMeterManager
{
	public static List<Collectable> RunningMeters
	{
		get
		{
			List<Collectable> vCollectables = new List<Collectable>();
			foreach (RunningMeter pMeter in Object.FindObjectsOfType<RunningMeter>())
			{
				if (pMeter.collectable != null && !vCollectables.Contains(pMeter.collectable))
				{
					vCollectables.Add(pMeter.collectable);
				}
			}
			vCollectables.Sort();
			return vCollectables;
		}
	}

	/// <summary>
	/// The first collectable not completed yet; the last one when all are, 0 when there are none.
	/// </summary>
	public static int Index
	{
		get
		{
			List<Collectable> vCollectables = RunningMeters;
			int iIndex = vCollectables.FindIndex(pCollectable => !pCollectable.Completed);
			if (iIndex < 0)
			{
				iIndex = Mathf.Max(0, vCollectables.Count - 1);
			}
			return iIndex;
		}
	}
}
