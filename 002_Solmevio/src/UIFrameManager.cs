using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one instance of each frame type, loaded from RESOURCE_PATH + type name under the first
/// UIRoot on first request. Frames open and close on their own, over windows and popups.
/// </summary>
public static class UIFrameManager
{
	public const string RESOURCE_PATH = "Prefabs/Frame/";

	private readonly static Dictionary<Type, UIFrame> m_dInstances = new Dictionary<Type, UIFrame>();

	public static T GetFrame<T>(bool bDontCreateInstance = false) where T : UIFrame
	{
		return GetFrame(typeof(T), bDontCreateInstance) as T;
	}

	/// <summary>
	/// The cached instance, or a new one from the prefab unless bDontCreateInstance is set. Null
	/// when there is no prefab or no UIRoot.
	/// </summary>
	public static UIFrame GetFrame(Type pType, bool bDontCreateInstance = false)
	{
		UIFrame pInstance = null;
		if (m_dInstances.TryGetValue(pType, out pInstance) && pInstance != null)
		{
			return pInstance;
		}
		if (bDontCreateInstance)
		{
			return null;
		}

		UIRenrenorPanel pPanelPrefab = UIRenrenorPanel.GetPanelPrefab(pType);
		if (pPanelPrefab == null)
		{
			return null;
		}
		if (UIRoot.list.Count == 0 || UIRoot.list[0] == null)
		{
			Debug.LogError("Couldn't find a UIRoot in scene!");
			return null;
		}

		GameObject pChild = NGUITools.AddChild(UIRoot.list[0].gameObject, pPanelPrefab.gameObject);
		pInstance = (UIFrame)pChild.GetComponent(pType);
		m_dInstances[pType] = pInstance;
		return pInstance;
	}

	public static T OpenFrame<T>() where T : UIFrame
	{
		T pFrame = GetFrame<T>(false);
		if (pFrame != null)
		{
			pFrame.Open();
		}
		return pFrame;
	}

	public static void CloseFrame<T>() where T : UIFrame
	{
		T pFrame = GetFrame<T>(true);
		if (pFrame != null)
		{
			pFrame.Close();
		}
	}

	/// <summary>
	/// Creates the frame now, closed, so its first Open costs less.
	/// </summary>
	public static void Preload<T>() where T : UIFrame
	{
		if (GetFrame<T>(true) == null)
		{
			T pFrame = GetFrame<T>(false);
			if (pFrame != null && !pFrame.IsOpen())
			{
				pFrame.gameObject.SetActive(true);
				pFrame.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// A copy of the list of live frames, open or not.
	/// </summary>
	public static IList<UIFrame> GetAllFrames()
	{
		List<UIFrame> lFrames = new List<UIFrame>();
		foreach (UIFrame pFrame in m_dInstances.Values)
		{
			if (pFrame != null)
			{
				lFrames.Add(pFrame);
			}
		}
		return lFrames;
	}

	public static void CloseAllFrames()
	{
		IList<UIFrame> lFrames = GetAllFrames();
		for (int i = 0; i < lFrames.Count; i++)
		{
			lFrames[i].Close();
		}
	}
}
