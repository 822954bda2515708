/*
 * Shows popup panels stacked over the first UIRoot and keeps them in order. Static methods keep
 * one instance per popup type, create it from its panel prefab on first request and destroy ones
 * that are not in use. The singleton instance holds the stack of shown popups and gives each a
 * panel depth above the current top, with an optional pooled modal shadow just below it. Input is
 * locked under LOCK_INPUT_KEY when a show or hide starts and released here only if it fails.
 * Popups requested while others are shown or waiting go into a priority queue, which CheckQueue
 * drains once the stack is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Text;
using Solmevio.Spawnpool;

public class UIPopupManager
{
	#region Singleton
	public const string RESOURCE_PATH = "Prefabs/Popup/";
	private static UIPopupManager m_Instance = null;
	private readonly static Dictionary<Type, UIPopup> m_dInstances = new Dictionary<Type, UIPopup>();
	public static UIPopupManager GetInstance() 
	{
		if (!HasInstance())
			m_Instance = new UIPopupManager();
		return m_Instance;
	}

	public static bool HasInstance()
	{
		return m_Instance != null;
	}

	public static void ClearInstance()
	{
		RemovePopupsSingleton();
		m_Instance = null;
	}

	public static T GetPopup<T>(bool bDontCreateInstance = false) where T : UIPopup
	{
		UIPopup pInstance = GetPopup(typeof(T),bDontCreateInstance);
		if(pInstance != null && pInstance is T)
		{
			return (T)pInstance;
		}
		return null;
	}

	/// <summary>
	/// Returns the cached instance for this type. Unless bDontCreateInstance is set, it otherwise
	/// instantiates the type's panel prefab under the first UIRoot and caches it, storing null when
	/// no UIRoot exists so the next call tries again. It also returns null when there is no prefab,
	/// or when the instance's runtime type is not exactly type; a subclass does not match.
	/// </summary>
	public static UIPopup GetPopup(Type type, bool bDontCreateInstance = false)
	{
		UIPopup pInstance = null;
		
		if(m_dInstances.TryGetValue(type,out pInstance) && pInstance != null)
		{
			
		}
		else if(!bDontCreateInstance)
		{
			UIRenrenorPanel pPanelPrefab = UIRenrenorPanel.GetPanelPrefab(type);
			if(pPanelPrefab == null)
				return null;
			
			if(UIRoot.list.Count > 0 && UIRoot.list[0] != null)
			{
				GameObject pParent = UIRoot.list[0].gameObject;
				GameObject pPopupChild = NGUITools.AddChild(pParent,pPanelPrefab.gameObject);
				pInstance = (UIPopup)(pPopupChild.GetComponent(type));
			}
			else
			{
				pInstance = null;
				Debug.LogError("Couldn't find a UIRoot in scene!");
			}
			
			m_dInstances[type] = pInstance;
		}
		
		UIPopup pWindow = null;
		if(pInstance != null && pInstance.GetType() == type)
		{
			pWindow = pInstance;
		}
		return pWindow;
	}

	public static void ClosePopup(Type type)
	{
		UIPopup pPopup = GetPopup(type, true);
		if(pPopup != null)
			pPopup.Close();
	}

	public static T OpenPopup<T>() where T : UIPopup
	{
		T pPopup = GetPopup<T>(false);
		if(pPopup != null)
		{
			pPopup.Open();
			return pPopup;
		}
		else
			return null;
	}

	public static void ClosePopup<T>() where T : UIPopup
	{
		ClosePopup(typeof(T));
	}
	public static bool IsOpen<T>() where T : UIPopup
	{
		T pPopup = GetPopup<T>(true);
		if(pPopup != null && pPopup.IsOpen())
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// Creates the popup only if none exists. Activating it once and then deactivating it runs
	/// Unity's activation callbacks (Awake, OnEnable) on the new object while leaving it hidden.
	/// </summary>
	public static void Preload<T>() where T : UIPopup
	{
		T pPopup = GetPopup<T>(true);
		if(pPopup == null)
		{
			pPopup = GetPopup<T>(false);
			pPopup.gameObject.SetActive(true);
			pPopup.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Destroys and unregisters every popup that is neither open nor queued, along with null
	/// entries. Keys are collected first because a dictionary cannot be changed while it is being
	/// enumerated.
	/// </summary>
	public static void RemovePopupsSingleton()
	{
		List<Type> pKeys = new List<Type>();
		bool bUnloadAssets = false;
		foreach(KeyValuePair<Type,UIPopup> pPair in m_dInstances)
		{
			if(pPair.Value == null || (!pPair.Value.IsOpen() && !pPair.Value.IsQueued()))
				pKeys.Add(pPair.Key);
		}
		for(int i = 0; i < pKeys.Count; i++)
		{
			UIPopup pWindow = m_dInstances[pKeys[i]];
			if(pWindow != null && pWindow.gameObject != null)
				GameObject.Destroy(pWindow.gameObject);
			if(m_dInstances.Remove(pKeys[i]))
				bUnloadAssets = true;
		}
		
		if(bUnloadAssets)
			ScheduleUnloadAsset();
	}

	/// <summary>
	/// Destroys pPopup's GameObject in every case. The registry entry for its type is dropped only
	/// if it exists and either holds a different object, or bForceRemove is set, or the popup is
	/// neither open nor queued. Returns true when an entry was dropped or pPopup is null.
	/// </summary>
	public static bool RemovePopup(UIPopup pPopup, bool bForceRemove = false)
	{
		if(pPopup== null)
			return true;

		bool bRemoved = true;
		bool bUnloadAssets = false;
		UIPopup pInstance = null;
		if(m_dInstances.TryGetValue(pPopup.GetType(), out pInstance) && pInstance != null)
		{
			if (object.ReferenceEquals(pInstance, pPopup) && !bForceRemove)
			{
				if(pPopup.IsOpen() || pPopup.IsQueued())
				{
					pInstance = null;
				}
			}
		}
		
		if(pPopup.gameObject != null)
			GameObject.Destroy(pPopup.gameObject);
		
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

	public static bool RemovePopup<T>(bool bForceRemove = false) where T : UIPopup
	{
		return RemovePopup(GetPopup<T>(true),bForceRemove);
	}

	static void ScheduleUnloadAsset()
	{
	}
	
	static void _UnloadUnusedAssets()
	{
	}
	
	public static UIPopup GetPopup(string sPopupName)
	{
		Type pType = GetPopupType(sPopupName);
		return GetPopup(pType);
	}

	public static void ClosePopup(string sPopupName)
	{
		Type pType = GetPopupType(sPopupName);
		ClosePopup(pType);
	}

	/// <summary>
	/// Tries the name as given, then qualified with Unity's default script assembly so a bare class
	/// name resolves; returns null if neither matches.
	/// </summary>
	public static Type GetPopupType(string sPopupName)
	{
		Type pType = Type.GetType(sPopupName);
		if(pType == null)
		{
			pType = Type.GetType(sPopupName + ",Assembly-CSharp");
		}
		return pType;
	}

	private static void Dump()
	{
		StringBuilder pDump = new StringBuilder();
		pDump.AppendLine("==== UIPopup Instances ====");
		int iCount = 0;
		foreach(KeyValuePair<Type,UIPopup> pInstance in m_dInstances)
		{
			if(pInstance.Value == null)
				continue;
			iCount++;
			pDump.AppendLine("  - [" + pInstance.Key + "] " + pInstance.Value.name);
		}
		pDump.AppendLine("---- Count: " + iCount);
		Debug.Log(pDump.ToString());
	}

	#endregion
	
	#region Backgrounds

	private const string SHADOWS_POOL_NAME = "ShadowPool";

	protected SpawnPool m_pBackgroundsPool = null;
	/// <summary>
	/// Fetched from PoolManager once and cached. It stays null, and is looked up again on the next
	/// call, while no pool of that name exists.
	/// </summary>
	public SpawnPool GetBackgroundsPool()
	{
		if(m_pBackgroundsPool == null)
		{
			m_pBackgroundsPool = PoolManager.Pools.GetPool<SpawnPool>(SHADOWS_POOL_NAME);
		}
		return m_pBackgroundsPool;
	}
	#endregion

	
	protected Transform m_pPanelParent = null;
	public Transform GetMainPanelParent()
	{
		if(m_pPanelParent == null && UIRoot.list[0] is UIRoot)
		{
			m_pPanelParent= UIRoot.list[0].transform;
		}
		return m_pPanelParent;
	}
	
	#region Popup globals
	
	public void Clear()
	{
		ClearQueue();
		CloseAllPopups();
	}

	#endregion

	#region Popup Menus
	public const string LOCK_INPUT_KEY = "UIPopupManager.PopupAnimation";
	private const float SHADOW_FADE_IN_DURATION = 0.1f;
	public const int POPUP_DEPTH_START = 3;
	public const int POPUP_DEPTH_INTERVAL = 2;
	public const int POPUP_DEPTH_SHADOW = 1;
	protected readonly List<UIPopup> m_lPopups = new List<UIPopup>();

	/// <summary>
	/// The new depth is the top popup's panel depth plus POPUP_DEPTH_START, or POPUP_DEPTH_START
	/// twice on an empty stack. For example, the first popup gets 6 and the next one 9. If
	/// popup.Show() refuses, the input lock is released and the popup never joins the stack.
	/// </summary>
	internal void ShowPopupMenu(UIPopup popup)
	{
		if(popup != null)
		{
			int iPopupDepth = UIPopupManager.POPUP_DEPTH_START;
			
			if(m_lPopups.Count > 0)
			{
				iPopupDepth = m_lPopups[m_lPopups.Count - 1].GetPanel().depth;
			}
			iPopupDepth += UIPopupManager.POPUP_DEPTH_START;
			
			Transform pPopupTransform = popup.transform;

			pPopupTransform.parent = GetMainPanelParent();

			pPopupTransform.localScale = Vector3.one;
			popup.GetPanel().depth = iPopupDepth;
			
			if (UIRenrenorCamera.HasInstance())
                UIRenrenorCamera.GetInstance().LockInput(LOCK_INPUT_KEY);
			
			if(popup.Show())
            {
				//MUST BE A MODAL BACKGROUND!
				if(popup.m_bModal)
				{
					// The shadow gets its own panel one depth below the popup, 5 under a popup at
					// 6, so it covers everything beneath while staying behind the popup. It fades
					// from transparent black to the popup's shadow colour over 0.1 s.
					SpawnPool pPool = GetBackgroundsPool();
					UISprite pShadow = null;
					if(pPool != null)
						pShadow = pPool.Spawn<UISprite>();
					
					
					if(pShadow != null)
					{
						pShadow.transform.parent = GetMainPanelParent();
						UIPanel pPanel = NGUITools.AddMissingComponent<UIPanel>(pShadow.gameObject);
						pPanel.depth = iPopupDepth-1;
						pShadow.depth = 0;
						ShadowFadeInEffect(pShadow, popup.GetShadowColor());
						popup.m_pShadow = pShadow;
					}
					if(popup.m_bShadowReceiveInput)
						popup.AddShadowDelegate();
				}
				m_lPopups.Add(popup);
            }
			else if (UIRenrenorCamera.HasInstance())
                UIRenrenorCamera.GetInstance().UnlockInput(LOCK_INPUT_KEY, false);
		}
	}

	/// <summary>
	/// On success the popup leaves the stack and the input lock stays held. For a null popup or a
	/// refused Hide, the lock is released and false is returned.
	/// </summary>
	internal bool ClosePopup(UIPopup popup)
	{
		if (UIRenrenorCamera.HasInstance())
			UIRenrenorCamera.GetInstance().LockInput(LOCK_INPUT_KEY);

		if(popup && popup.Hide())
		{
			if(popup.m_bShadowReceiveInput)
				popup.RemoveShadowDelegate();
			m_lPopups.Remove(popup);
			return true;
		}
		if (UIRenrenorCamera.HasInstance())
			UIRenrenorCamera.GetInstance().UnlockInput(LOCK_INPUT_KEY, false);

		return false;
	}

	public bool CloseCurrentPopup()
	{
		return ClosePopup(GetCurrentPopup());
	}

	public bool CloseAllPopups(){
		bool bFoundOpenPopup = false;
		for(int i = (int)m_lPopups.Count-1; i >= 0 ; i--)
		{
			UIPopup pPopup = m_lPopups[i];
			if(pPopup != null)
			{
				bool bPopupClosed = pPopup.Close();
				bFoundOpenPopup = bFoundOpenPopup || bPopupClosed;
			}
		}
		return bFoundOpenPopup;
	}


	/// <summary>
	/// The last element is the top popup, matching the highest depth from ShowPopupMenu;
	/// BringToFront keeps this true by swapping entries.
	/// </summary>
	public UIPopup GetCurrentPopup()
	{
		int iCount = m_lPopups.Count;
		if(iCount > 0)
			return m_lPopups[iCount-1];
		return null;
	}

	public IList<UIPopup> GetOpenPopups()
	{
		return m_lPopups.AsReadOnly();
	}

	internal void OnPopupSleep()
	{
		CheckQueue();
	}

	protected void ShadowFadeInEffect(UISprite pShadow, Color cFinalColor)
	{
		ClbFade.Do(pShadow, EZAnimation.ANIM_MODE.FromTo, new Color(0, 0, 0, 0), cFinalColor,
					new EZAnimation.Interpolator(EZAnimation.linear), SHADOW_FADE_IN_DURATION, 0);
	}
	
	#endregion

	#region Popup priority management
	/// <summary>
	/// Raises pPopup by one level. It finds the stacked popup with the smallest depth above
	/// pPopup's, swaps their panel depths, shifts each shadow panel by the same difference and
	/// swaps their list slots. For example, pPopup at 6 (shadow 5) and the other at 9 (shadow 8)
	/// become 9 (shadow 8) and 6 (shadow 5).
	/// </summary>
	internal void BringToFront(UIPopup pPopup)
	{
		if(pPopup == null) return;
		if(!pPopup.IsOpen()) return;

		Transform pTransform = pPopup.transform;
		UIPopup pPopupToMove = null;
		Transform pTransformToMove = null;
		int iIndex = -1;
		int iIndexToMove = -1;

		for(int i = 0; i < m_lPopups.Count; i++)
		{
			UIPopup pPopupToCompare = m_lPopups[i];
			if(pPopupToCompare != null)
			{
				if(pPopupToCompare == pPopup)
				{
					iIndex = i;
				}
				else
				{
					Transform pCompareTransform = pPopupToCompare.transform;
					int iTargetPopupDepth = pPopupToCompare.GetPanel().depth;
					if(iTargetPopupDepth > pPopup.GetPanel().depth)
					{
						if(pPopupToMove == null || iTargetPopupDepth < pPopupToMove.GetPanel().depth)
						{
							pPopupToMove = pPopupToCompare;
							pTransformToMove = pCompareTransform;
							iIndexToMove = i;
						}
					}
				}
			}
		}
		
		if(pPopupToMove != null)
		{
			int iAux = pPopup.GetPanel().depth;
			pPopup.GetPanel().depth = pPopupToMove.GetPanel().depth;
			pPopupToMove.GetPanel().depth = iAux;
			iAux = pPopup.GetPanel().depth - iAux;
			if(pPopup.GetShadow()!=null)
				pPopup.GetShadow().GetComponent<UIPanel>().depth+=iAux;
			if(pPopupToMove.GetShadow()!=null)
				pPopupToMove.GetShadow().GetComponent<UIPanel>().depth-=iAux;

			m_lPopups[iIndex] = pPopupToMove;
			m_lPopups[iIndexToMove] = pPopup;
		}
	}
	#endregion PopupMenus

	#region Popup Queue Management

	/// <summary>
	/// Runs only while no popup is shown. The sort is ascending by priority, so the last item has
	/// the highest priority; its index is taken before sorting, but the count does not change. An
	/// item whose popup is gone is discarded, and OnPopupSleep re-enters this method to try the
	/// next one.
	/// </summary>
	protected void CheckQueue()
	{
		if(m_lPopups.Count <= 0 && m_lQueuedPopups.Count > 0)
		{
			int iIndex = m_lQueuedPopups.Count-1;
			m_lQueuedPopups.Sort();

			PopupQueueItem pItem = m_lQueuedPopups[iIndex];
			m_lQueuedPopups.RemoveAt(iIndex);
			
			
			if(pItem.m_popup != null)
			{
				pItem.m_popup.m_pQueueItem = null;
				pItem.Show();
			}
			else
				OnPopupSleep();
		}
	}

	/// <summary>
	/// Null, already queued and open popups are ignored. The popup is shown at once only when
	/// nothing is shown or waiting; otherwise it waits with the given priority.
	/// </summary>
	internal void QueuePopup(UIPopup popup, DelegateCommand delegateOnCall, int iPriority)
	{
		if(popup == null)
			return;
		if(popup.IsQueued() || popup.IsOpen())
		{
			return;
		}
		PopupQueueItem pItem = new PopupQueueItem(popup, delegateOnCall, iPriority);
		if(IsFreePopup()){
			pItem.Show();
		}
		else
		{	
			popup.CancelRemoveSchedule();
			popup.m_pQueueItem = pItem;
			m_lQueuedPopups.Add(pItem);
		}
	}

	internal void UnqueuePopup(PopupQueueItem popupQueueItem)
	{
		if(popupQueueItem == null)
			return;
		popupQueueItem.m_popup.m_pQueueItem = null;
		m_lQueuedPopups.Remove(popupQueueItem);
	}

	public void ClearQueue()
	{
		for(int i =0; i < m_lQueuedPopups.Count; i++){
			m_lQueuedPopups[i].Clear();
		}
		m_lQueuedPopups.Clear();
	}
	
	public delegate void DelegateCommand(UIPopup popup);
	internal readonly List<PopupQueueItem> m_lQueuedPopups	= new List<PopupQueueItem>();

	/// <summary>
	/// Because QueuePopup shows immediately only in this state, a new popup never overtakes popups
	/// that are already waiting.
	/// </summary>
	public bool IsFreePopup(){
		return (m_lPopups.Count <= 0 && m_lQueuedPopups.Count == 0);
	}
	public bool HasQueuePopup(){
		return m_lQueuedPopups.Count > 0;
	}

	#endregion Popup Queue
}

/// <summary>
/// Pairs a queued popup with its optional show callback and its priority. Items are ordered by
/// priority alone, and any item ranks above null.
/// </summary>
class PopupQueueItem : IComparable<PopupQueueItem>
{
	public UIPopup m_popup = null;
	public UIPopupManager.DelegateCommand m_Delegate = null;

	protected int m_iPriority = 0;

	public PopupQueueItem(UIPopup m_popup, UIPopupManager.DelegateCommand delegateOnCall, int iPriority)
	{
		this.m_popup = m_popup;
		this.m_Delegate = delegateOnCall;
		this.m_iPriority = iPriority;
	}

	public void Show()
	{
		if(m_Delegate == null)
		{
			m_popup.Open();
		}
		else
			m_Delegate(m_popup);
	}

	public void Clear()
	{
		m_popup.Unqueue();
	}

	public int CompareTo(PopupQueueItem pOther)
	{
		int iValue = 0;
		if(pOther == null)
			iValue = 1;
		else
		{
			iValue = m_iPriority.CompareTo(pOther.m_iPriority);
		}
		return iValue;
	}
}
