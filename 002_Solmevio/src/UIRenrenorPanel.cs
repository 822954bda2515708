using System;
using UnityEngine;
using Solmevio.Trigger;

/// <summary>
/// Base of windows, popups and frames: the open/close contract their managers drive, the lifecycle
/// hooks (each raises its RenrenorNGUIDefs trigger with the panel as parameter 0), the NGUI panel
/// and the prefab lookup under the managers' resource paths.
/// </summary>
public abstract class UIRenrenorPanel : MonoBehaviour
{
	private UIPanel m_pPanel = null;

	#region Lifecycle
	/// <summary>
	/// Opening starts: the panel is active and about to animate in.
	/// </summary>
	protected virtual void OnWake()
	{
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_WAKE, this);
	}

	/// <summary>
	/// The open animation has finished.
	/// </summary>
	protected virtual void AfterWake()
	{
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_AFTER_WAKE, this);
	}

	/// <summary>
	/// Closing starts: the panel is about to animate out.
	/// </summary>
	protected virtual void OnClose()
	{
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_CLOSE, this);
	}

	/// <summary>
	/// The close animation has finished.
	/// </summary>
	protected virtual void OnSleep()
	{
		RenrenorTriggerManager.TriggerEvent(RenrenorNGUIDefs.EVENT_PANEL_ON_SLEEP, this);
	}

	public abstract bool IsOpen();
	public abstract bool IsAnimating();
	public abstract void Open();
	public abstract bool Close();
	#endregion

	#region Panel
	/// <summary>
	/// The NGUI panel on this object; one is added when the prefab has none.
	/// </summary>
	public UIPanel GetPanel()
	{
		if (m_pPanel == null)
		{
			m_pPanel = NGUITools.AddMissingComponent<UIPanel>(gameObject);
		}
		return m_pPanel;
	}

	/// <summary>
	/// The size of the visible area in the UI's units.
	/// </summary>
	public Vector2 GetScreenExtents()
	{
		return GetPanel().GetViewSize();
	}
	#endregion

	#region Prefabs
	/// <summary>
	/// The prefab of a window, popup or frame type, loaded from Resources as its manager's
	/// RESOURCE_PATH + type name. Null when there is none.
	/// </summary>
	public static UIRenrenorPanel GetPanelPrefab(Type pType)
	{
		string sPath = null;
		if (typeof(UIWindow).IsAssignableFrom(pType))
		{
			sPath = UIWindowManager.RESOURCE_PATH;
		}
		else if (typeof(UIPopup).IsAssignableFrom(pType))
		{
			sPath = UIPopupManager.RESOURCE_PATH;
		}
		else if (typeof(UIFrame).IsAssignableFrom(pType))
		{
			sPath = UIFrameManager.RESOURCE_PATH;
		}
		if (sPath == null)
		{
			Debug.LogError("Not a panel type: " + pType);
			return null;
		}

		GameObject goPrefab = Resources.Load(sPath + pType.Name, typeof(GameObject)) as GameObject;
		if (goPrefab == null)
		{
			Debug.LogError("Couldn't find the prefab \"" + sPath + pType.Name + "\"!");
			return null;
		}
		return goPrefab.GetComponent(pType) as UIRenrenorPanel;
	}

	public static T GetPanelPrefab<T>() where T : UIRenrenorPanel
	{
		return GetPanelPrefab(typeof(T)) as T;
	}
	#endregion
}
