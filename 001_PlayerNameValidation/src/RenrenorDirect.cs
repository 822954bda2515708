/*
 * Gives static, lazily created access to shared services on one singleton object: Facebook,
 * analytics, game center, ads, file system, store, achievements and notifications. Most getters
 * return null while no singleton instance exists. Otherwise they try a cached field, then a child
 * component, and last create a new GameObject that is kept across scene loads. The analytics
 * manager is assembled once and cached, so SetAnalyticsManagerImplementation must run before its
 * first use. Unity's pause and focus callbacks are forwarded to RenrenorTriggerManager as events
 * carrying their bool.
 */
using UnityEngine;
using System;
using GameAnalyticsSDK;
using Solmevio.Analytics;
using Solmevio.Analytics.Events;
using Solmevio.Social.GameCenter;
using Solmevio.Patterns;
using Solmevio.Trigger;
using Solmevio.AdSystem;
using Solmevio.Social.Facebook;
using Solmevio.FileSystem;
using Solmevio.Store;

public class RenrenorDirect : SingletonComponent<RenrenorDirect>
{
	[SerializeField]
	private RenrenorFacebook m_pFacebook;
	private IRenrenorAnalyticsManager m_pRenrenorAnalyticsManager;
	private RenrenorSocialGameCenter m_pGameCenter;
	/// <summary>
	/// Static, so it applies to every instance; while it is set, GameCenter returns null and
	/// creates nothing.
	/// </summary>
	private static bool m_bGameCenterIgnoreForever;
	private RenrenorAdSystem m_pAdSystem;
	private RenrenorFileSystem m_pFileSystem;
	[SerializeField]
	private RenrenorStoreManager m_pStore;
	[SerializeField]
	private RenrenorAchievementsManager m_pAchievements;
	[SerializeField]
	private PNManagerInvoker m_pNotifications;

	/// <summary>
	/// Returns the serialized or child RenrenorFacebook, else creates one; in every path it gets a
	/// default implementation if it has none.
	/// </summary>
	public static RenrenorFacebook Facebook
	{
		get
		{
			if (GetInstance() == null)
				return null;

			RenrenorFacebook pFacebook = GetInstance().m_pFacebook;
			if (pFacebook != null)
			{
				if (pFacebook.GetFBImplementation() == null)
				{
					pFacebook.SetFBImplementation(new RenrenorFacebookImplementation());
				}
				return pFacebook;
			}

			// A component found on a child is not stored in m_pFacebook, so the search repeats on
			// each access; only a newly created object is cached.
			pFacebook = GetInstance().GetComponentInChildren<RenrenorFacebook> ();
			// Unity's overloaded ! also treats a destroyed component as missing.
			if (!pFacebook) {
				GameObject pFacebookGo = new GameObject ("RenrenorFacebook");
				DontDestroyOnLoad (pFacebookGo);
				pFacebook = pFacebookGo.AddComponent<RenrenorFacebook> ();
				GetInstance().m_pFacebook = pFacebook;
			}

			if (pFacebook.GetFBImplementation () == null) {
				pFacebook.SetFBImplementation (new RenrenorFacebookImplementation ());
			}

			return pFacebook;
		}
	}

	public static IRenrenorAnalyticsManager AnalyticsManager {
		get {
			IRenrenorAnalyticsManager pMan = GetInstance().m_pRenrenorAnalyticsManager;

			if (pMan != null) {

				return pMan;
			}

			// Built once and cached below. Back ends are added in this order:
			// RenrenorGoogleEventsAnalyticsImplementation, then
			// RenrenorGameAnalyticsImplementation only if a GameAnalytics component is on this
			// object or a child, then RenrenorUnityAnalyticsImplementation.
			pMan = new RenrenorAnalyticsManager ();
            
			pMan.AddAnalyticSystem (new RenrenorGoogleEventsAnalyticsImplementation ());

			GameAnalytics pGameAnalyts = GetInstance().GetComponentInChildren<GameAnalytics> ();
			if (pGameAnalyts != null){
				pMan.AddAnalyticSystem (new RenrenorGameAnalyticsImplementation (pGameAnalyts));
			}

			pMan.AddAnalyticSystem (new RenrenorUnityAnalyticsImplementation ());

			GetInstance().m_pRenrenorAnalyticsManager = pMan;

			return pMan;
		}
	}

	/// <summary>
	/// Accepts the implementation only while none is cached. Any earlier read of AnalyticsManager
	/// caches the default one, after which this throws.
	/// </summary>
	public static void SetAnalyticsManagerImplementation(IRenrenorAnalyticsManager pImpl)
	{
		if (GetInstance().m_pRenrenorAnalyticsManager == null)
		{
			GetInstance().m_pRenrenorAnalyticsManager = pImpl;
		}
		else
		{
			throw new System.Exception("Please! SET ANALYTICS IMPLEMENTATION AT STARTUP. Before use the Analytics Manager");
		}
	}

	/// <summary>
	/// Returns the GameCenter Module
	/// </summary>
	/// <value>The game center.</value>
	public static RenrenorSocialGameCenter GameCenter {
		get {
			if (GetInstance() == null)
				return null;

			if (m_bGameCenterIgnoreForever)
				return null;

			// A cached object is reused; the children are searched only when nothing is cached.
			if (!GetInstance().m_pGameCenter) GetInstance().m_pGameCenter = GetInstance().GetComponentInChildren<RenrenorSocialGameCenter> ();

			if (!GetInstance().m_pGameCenter) {
				GameObject pGoSocialGC = new GameObject ("RenrenorSocialGameCenter");
				DontDestroyOnLoad (pGoSocialGC);
				GetInstance().m_pGameCenter = pGoSocialGC.AddComponent<RenrenorSocialGameCenter> ();
			}

			// Registration goes through a static on RenrenorSocialGameCenter rather than this
			// instance.
			if (GetInstance().m_pGameCenter.Implementation == null)
			{
				// The Google Play Games component is added to the same GameObject as the game
				// center module.
				IRenrenorSocialGameCenter pImpGC = GetInstance().m_pGameCenter.gameObject.AddComponent<RenrenorGooglePlayGames> ();
				RenrenorSocialGameCenter.RegisterGCSystem(pImpGC);
			}

			return GetInstance().m_pGameCenter;
		}
	}

	public static RenrenorAdSystem AdSystem
	{
		get
		{
			if (GetInstance() == null)
				return null;

			// As for GameCenter, a cached object is reused; the children are searched only when
			// nothing is cached.
			if (!GetInstance().m_pAdSystem) GetInstance().m_pAdSystem = GetInstance().GetComponentInChildren<RenrenorAdSystem>();

			if (!GetInstance().m_pAdSystem)
			{
				GameObject pGoAdSystem = new GameObject("RenrenorAdSystem");
				DontDestroyOnLoad(pGoAdSystem);
				GetInstance().m_pAdSystem = pGoAdSystem.AddComponent<RenrenorAdSystem>();
			}

			return GetInstance().m_pAdSystem;
		}
	}

	public static RenrenorFileSystem FileSystem
	{
		get
		{
			if (GetInstance() == null)
				return null;
			// Same lookup order as AdSystem: cached field, then a child, then a new persistent
			// GameObject.
			if (!GetInstance().m_pFileSystem) GetInstance().m_pFileSystem = GetInstance().GetComponentInChildren<RenrenorFileSystem>();

			if (!GetInstance().m_pFileSystem)
			{
				GameObject go = new GameObject("RenrenorFileSystem");
				DontDestroyOnLoad(go);
				GetInstance().m_pFileSystem = go.AddComponent<RenrenorFileSystem>();
			}

			return GetInstance().m_pFileSystem;
		}
	}

	/// <summary>
	/// Unity calls this with true when the app pauses and false when it resumes; listeners
	/// subscribe to OKTLIB_ON_APP_PAUSED.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		RenrenorTriggerManager.TriggerEvent ("OKTLIB_ON_APP_PAUSED", pauseStatus);
	}

	/// <summary>
	/// Focus gains and losses are forwarded the same way under OKTLIB_ON_APP_FOCUS.
	/// </summary>
	void OnApplicationFocus(bool focusStatus)
	{
		RenrenorTriggerManager.TriggerEvent ("OKTLIB_ON_APP_FOCUS", focusStatus);
	}

	public static RenrenorStoreManager Store
	{
		get
		{
			if (GetInstance() == null)
				return null;

			RenrenorStoreManager pStore = GetInstance().m_pStore;
			// Unlike Facebook, no default implementation is attached; the object is returned as it
			// was found.
			if (pStore != null)
			{
				return pStore;
			}

			pStore = GetInstance().GetComponentInChildren<RenrenorStoreManager> ();
			if (!pStore) {
				GameObject pStoreGo = new GameObject ("RenrenorStoreManager");
				DontDestroyOnLoad (pStoreGo);
				pStore = pStoreGo.AddComponent<RenrenorStoreManager> ();
				GetInstance().m_pStore = pStore;
			}

			return pStore;
		}
		set
		{
			// Replaces the cached store without any check; a null value makes the next read search
			// and create again.
			GetInstance().m_pStore = value;
		}
	}

	public static RenrenorAchievementsManager Achievements
	{
		get
		{
			if (GetInstance() == null)
				return null;

			RenrenorAchievementsManager pAchievements = GetInstance().m_pAchievements;

			// Lookup order matches Store: serialized field, child component, then a new GameObject
			// named Achievements, which is the only case that gets cached.
			if (pAchievements != null)
			{
				return pAchievements;
			}

			pAchievements = GetInstance().GetComponentInChildren<RenrenorAchievementsManager>();
			if (pAchievements == null)
			{
				GameObject pAchievementsGO = new GameObject("Achievements");
				DontDestroyOnLoad(pAchievementsGO);
				pAchievements = pAchievementsGO.AddComponent<RenrenorAchievementsManager>();
				GetInstance().m_pAchievements = pAchievements;
			}

			return pAchievements;
		}
		set
		{
			GetInstance().m_pAchievements = value;
		}
	}

	public static PNManagerInvoker Notifications
	{
		get
		{
			if (GetInstance() == null)
				return null;

			PNManagerInvoker pNotifications = GetInstance().m_pNotifications;

			if (pNotifications != null)
			{
				return pNotifications;
			}

			pNotifications = GetInstance().GetComponentInChildren<PNManagerInvoker>();
			if (pNotifications == null)
			{
				GameObject pNotificationsGO = new GameObject("Notifications");
				DontDestroyOnLoad(pNotificationsGO);
				// A newly created notifications object gets a PNManager next to the
				// PNManagerInvoker that is returned.
				pNotificationsGO.AddComponent<PNManager>();
				pNotifications = pNotificationsGO.AddComponent<PNManagerInvoker>();
				GetInstance().m_pNotifications = pNotifications;
			}

			return pNotifications;
		}
		set
		{
			// Like the Store and Achievements setters, this overwrites the field without any
			// check.
			GetInstance().m_pNotifications = value;
		}
	}
}
