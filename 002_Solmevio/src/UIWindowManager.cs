/*
 * Runs full-screen windows as one active window with a back history. Show pushes the current
 * window onto the history and into a fading list, trims the history if the requested type is
 * already in it, and opens the new window. GoBack closes the active window and reopens the last
 * non-null history entry. A manager GameObject, created on first use and kept across scene loads,
 * fades windows out and the active one in during Update. Window instances are cached per type and
 * created from panel prefabs under the first UIRoot.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Text;
using Object = UnityEngine.Object;

public class UIWindowManager : MonoBehaviour 
{
	public enum DIRECTION
	{
		None,
		Forward,
		Backward,
		LEFT = Backward	// back through the history: the previous window slides in from the left
	}

	public const string LOCK_INPUT_KEY = "UIWindowManager.WindowAnimation";
	public const string RESOURCE_PATH = "Prefabs/Window/";
	protected static UIWindowManager m_pInstance = null;

	protected static BetterList<UIWindow> m_lHistory = new BetterList<UIWindow>();
	/// <summary>
	/// Windows whose panel alpha Update lowers each frame; at zero they are deactivated and removed
	/// from this list.
	/// </summary>
	protected static BetterList<UIWindow> m_lFading = new BetterList<UIWindow>();
	
	protected static UIWindow m_pActive = null;
	protected static UIWindow m_pPrevious = null;
	protected static DIRECTION m_eDirection = DIRECTION.None;

	#region Singleton
	private readonly static Dictionary<Type, UIWindow> m_dInstances = new Dictionary<Type, UIWindow>();

	public static UIWindow GetCurrentWindow()
	{
		return m_pActive;
	}
	
	public static UIWindow GetPrevious()
	{
		return m_pPrevious;
	}
	
	private static void CreateInstance()
	{
		if (m_pInstance == null)
		{
			GameObject go = new GameObject("_UIWindowManager");
			m_pInstance = go.AddComponent<UIWindowManager>();
			DontDestroyOnLoad(go);
		}
	}
	
	/// <summary>
	/// Makes the window active only when none is, without opening it or touching the history.
	/// </summary>
	public static void Add(UIWindow pWindow)
	{
		if (m_pActive == pWindow) return;
		CreateInstance();
		if (m_pActive == null) m_pActive = pWindow;
	}
	
	/// <summary>
	/// ClearHistory runs after the current window has been pushed. So with history [A, B] and C
	/// active, showing A leaves an empty history. A window that is not in the history starts at
	/// alpha 0 for Update to fade in, or finishes its animation at once when nothing was active.
	/// </summary>
	public static void Show(UIWindow pWindow)
	{
		if (m_pActive == pWindow) return;
		CreateInstance();

		UIWindow pLastWindow = null;
		if (m_pActive != null)
		{
			m_lFading.Add(m_pActive);
			m_lHistory.Add(m_pActive);
			pLastWindow = m_pActive;
			m_eDirection = DIRECTION.Forward;
		} else m_eDirection = DIRECTION.None;

		if (ClearHistory(pWindow.GetType()))
		{
			m_lFading.Remove(pWindow);
		}
		else if (pWindow != null)
		{
			m_lFading.Remove(pWindow);
			if (m_pActive != null) pWindow.GetPanel().alpha = 0f; 
			else pWindow.OnFinishAnim();
		}
		
		m_pPrevious = m_pActive;
		m_pActive = pWindow;
		
		if (pLastWindow != null) pLastWindow.Close();
		if(m_pActive != null)
			pWindow.Open();
	}
	
	public static void Hide(UIWindow window)
	{
		if (m_pActive == window) GoBack();
	}
	
	/// <summary>
	/// The direction is set first, so it already holds Backward when Close and Open run. Null
	/// history entries are skipped, and the method returns false when no window could be reopened.
	/// </summary>
	public static bool GoBack()
	{
		bool bHasBackHistory = false;
		
		CreateInstance();
		m_eDirection = DIRECTION.Backward;

		if (m_pActive != null)
		{
			m_lFading.Add(m_pActive);
			UIWindow pLastActive = m_pActive;
			m_pActive = null;
			pLastActive.Close();
		}

		if (m_lHistory.size > 0)
		{
			int iWatchDog = 9999; // Just in case...
			while (m_pActive == null)
			{
				m_pActive = m_lHistory.Pop();

				if (m_pActive != null)
				{
					m_pActive.GetPanel().alpha = 0f;
					m_pActive.gameObject.SetActive(true);
					m_lFading.Remove(m_pActive);
					m_pActive.Open();

					bHasBackHistory = true;
					break;
				}
				
				if (iWatchDog-- < 3)
					break;
			}
		}
		return bHasBackHistory;
	}

	public static void CloseAllWindows()
	{
		//Close all
		ClearHistory();
		if (m_pActive != null)
		{
			m_lFading.Add(m_pActive);
			UIWindow pLastActive = m_pActive;
			m_pActive = null;
			pLastActive.Close();
		}
	}
	
	/// <summary>
	/// Unlike CloseAllWindows, the active window is only put on the fading list without Close being
	/// called on it, and the history ends up empty.
	/// </summary>
	public static void Close()
	{
		if (m_pActive != null)
		{
			CreateInstance();
			m_lFading.Add(m_pActive);
			m_lHistory.Add(m_pActive);
			m_pActive = null;
		}
		m_lHistory.Clear();
	}

	public static void ClearHistory()
	{
		m_lHistory.Clear();
	}
	
	/// <summary>
	/// Removes the first entry of exactly this type and every entry after it, then reports whether
	/// one was found; for example, B applied to [A, B, C] leaves [A]. The i-- revisits the slot
	/// that the next element shifted into.
	/// </summary>
	protected static bool ClearHistory(Type pWindowType)
	{
		bool bRemoveNext = false;

		for (int i = 0; i < m_lHistory.size; ++i)
		{
			if (!bRemoveNext && m_lHistory[i] != null && m_lHistory[i].GetType() == pWindowType)
				bRemoveNext = true;

			if (bRemoveNext)
				m_lHistory.RemoveAt(i--);
		}

		return bRemoveNext;
	}

	
	//-----------------------------------
	//
	//		UNITY METHODS
	//
	//-----------------------------------
	private void Update()
	{
		// Fades each fading window by 6 alpha per real-time second, about a sixth of a second from
		// 1 to 0. The loop walks backwards so RemoveAt leaves unvisited indices unchanged. Fully
		// faded windows finish their animation and are deactivated, and null or panel-less entries
		// are dropped.
		float? fFinalAlpha = null;
		int iCount = m_lFading.size;
		
		while (iCount > 0)
		{
			UIWindow pWindow = m_lFading[--iCount];
			if (pWindow != null)
			{
				UIPanel pPanel = pWindow.GetPanel();
				
				if (pPanel != null)
				{
					
					fFinalAlpha = Mathf.Clamp01(pPanel.alpha - RealTime.deltaTime*6f);
					pPanel.alpha = (float)fFinalAlpha;

					if (pPanel.alpha > 0) continue;
					else
					{
						pWindow.OnFinishAnim();
						pPanel.gameObject.SetActive(false);
					}
				}
			}
			m_lFading.RemoveAt(iCount);
		}

		// The active window fades in once nothing is fading, or once fFinalAlpha is below half, so
		// the two fades overlap. fFinalAlpha is the alpha of the lowest-index fading window that
		// still has a panel. OnFinishAnim fires when the alpha reaches 1.
		if (m_lFading.size == 0 || (fFinalAlpha ?? 1f) < 0.5f)
		{
			if (m_pActive != null)
			{
				UIPanel pPanel = m_pActive.GetPanel();
				
				if (pPanel.alpha < 1f)
				{
					pPanel.alpha = Mathf.Clamp01(pPanel.alpha + RealTime.deltaTime*6f);
					
					if (pPanel.alpha >= 1f)
						m_pActive.OnFinishAnim();
				}
			}
		}
	}

	public static DIRECTION GetDirection()
	{
		return m_eDirection;
	}

	public static T GetWindow<T>(bool bDontCreateInstance = false) where T : UIWindow
	{
		UIWindow pInstance = GetWindow(typeof(T),bDontCreateInstance);
		if(pInstance != null && pInstance is T)
		{
			return (T)pInstance;
		}
		return null;
	}

	public static UIWindow GetWindow(Type type, bool bDontCreateInstance = false)
	{
		UIWindow pInstance = null;

		if(m_dInstances.TryGetValue(type,out pInstance) && pInstance != null)
		{

		}
		else if(!bDontCreateInstance)
		{
			string sResourcePath = RESOURCE_PATH + type.Name;
			UIRenrenorPanel pPanelPrefab = UIRenrenorPanel.GetPanelPrefab(type);
			if(pPanelPrefab == null)
				return null;

			if(UIRoot.list.Count > 0 && UIRoot.list[0] != null)
			{
				GameObject pParent = UIRoot.list[0].gameObject;
				GameObject pPopupChild = NGUITools.AddChild(pParent,pPanelPrefab.gameObject);
				pInstance = (UIWindow)(pPopupChild.GetComponent(type));
			}
			else
			{
				pInstance = null;
				Debug.LogError("Couldn't find a UIRoot in scene!");
			}
			
			m_dInstances[type] = pInstance;
		}

		UIWindow pWindow = null;
		if(pInstance != null && pInstance.GetType() == type)
		{
			pWindow = pInstance;
		}
		return pWindow;
	}

	public static T OpenWindow<T>() where T : UIWindow
	{
		T pPopup = GetWindow<T>(false);
		if(pPopup != null)
		{
			pPopup.Open();
			return pPopup;
		}
		else
			return null;
	}

	public static void CloseWindow<T>() where T : UIWindow
	{
		T pPopup = GetWindow<T>(true);
		if(pPopup != null)
			pPopup.Close();
	}
	public static bool IsOpen<T>() where T : UIWindow
	{
		T pPopup = GetWindow<T>(true);
		if(pPopup != null && pPopup.IsOpen())
			return true;
		else
			return false;
	}

	public static void Preload<T>() where T : UIWindow
	{
		T pPopup = GetWindow<T>(true);
		if(pPopup == null)
		{
			pPopup = GetWindow<T>(false);
			pPopup.gameObject.SetActive(true);
			pPopup.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys and unregisters every window that is not open, along with null entries; keys are
	/// gathered first because the dictionary cannot change during enumeration.
	/// </summary>
	public static void RemoveWindowsSingleton()
	{
		List<Type> pKeys = new List<Type>();
		bool bUnloadAssets = false;
		foreach(KeyValuePair<Type,UIWindow> pPair in m_dInstances)
		{
			if(pPair.Value == null || !pPair.Value.IsOpen())
			    pKeys.Add(pPair.Key);
		}
		for(int i = 0; i < pKeys.Count; i++)
		{
			UIWindow pWindow = m_dInstances[pKeys[i]];
			if(pWindow != null && pWindow.gameObject != null)
				GameObject.Destroy(pWindow.gameObject);
			if(m_dInstances.Remove(pKeys[i]))
				bUnloadAssets = true;
		}

		if(bUnloadAssets)
			ScheduleUnloadAsset();
	}

	/// <summary>
	/// Destroys pWindow's GameObject in every case. The type's registry entry is dropped unless it
	/// holds this same window while the window is open and bForceRemove is false.
	/// </summary>
	public static bool RemoveWindow(UIWindow pWindow, bool bForceRemove = false)
	{
		if(pWindow == null)
			return true;

		bool bRemoved = true;
		bool bUnloadAssets = false;
		UIWindow pInstance = null;
		if(m_dInstances.TryGetValue(pWindow.GetType(), out pInstance) && pInstance != null)
		{
			if (Object.ReferenceEquals(pInstance, pWindow) && !bForceRemove)
			{
				if(pWindow.IsOpen())
				{
					pInstance = null;
				}
			}
		}

		if(pWindow.gameObject != null)
			GameObject.Destroy(pWindow.gameObject);

		if(pInstance != null)
		{
			bUnloadAssets = m_dInstances.Remove(pInstance.GetType());
			bRemoved = true;
		}
		else
			bRemoved = false;

		if(bUnloadAssets)
			ScheduleUnloadAsset();
		return bRemoved;
	}

	public static bool RemoveWindow<T>(bool bForceRemove = false) where T : UIWindow
	{
		return RemoveWindow(GetWindow<T>(true),bForceRemove);
	}

	static void ScheduleUnloadAsset()
	{
	}

	static void _UnloadUnusedAssets()
	{
	}

	#endregion
	
	public static UIWindow OpenWindow(string sWindowName)
	{
		UIWindow pWindow = GetWindow(sWindowName);
		if(pWindow != null)
		{
			pWindow.Open();
		}
		return pWindow;
	}

	public static void CloseWindow(string sWindowName)
	{
		Type pType = GetWindowType(sWindowName);
		UIWindow pWindow = GetWindow(pType,true);
		if(pWindow != null)
			pWindow.Close();
	}

	public static UIWindow GetWindow(string sWindowName)
	{
		Type pType = GetWindowType(sWindowName);
		if(pType != null)
			return GetWindow(pType);
		return null;
	}
	
	public static Type GetWindowType(string sWindowName)
	{
		Type pType = Type.GetType(sWindowName);
		if(pType == null)
		{
			pType = Type.GetType(sWindowName + ",Assembly-CSharp");
		}
		return pType;
	}

	private static void Dump()
	{
		StringBuilder pDump = new StringBuilder();
		pDump.AppendLine("==== UIWindow Instances ====");
		int iCount = 0;
		foreach(KeyValuePair<Type,UIWindow> pInstance in m_dInstances)
		{
			if(pInstance.Value == null)
				continue;
			iCount++;
			pDump.AppendLine("  - [" + pInstance.Key + "] " + pInstance.Value.name);
		}
		pDump.AppendLine("---- Count: " + iCount);
		pDump.AppendLine("==== Dump end ====");
		Debug.Log(pDump.ToString());
	}
}
