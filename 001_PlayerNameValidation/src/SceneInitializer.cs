/*
 * Boots the first scene. Awake initializes crash reporting with a build string from GetCi, fixes
 * the frame rate at 60, loads localization, and runs the "Scene Initialization" coroutine tree,
 * whose completion loads the preload scene. A second path tracks loading stages as bit flags in
 * m_eLoaded. Each Complete call ORs in one LOAD_LIST bit. Once every non-None bit is present,
 * OnCompleteAll is scheduled a single time, guarded by m_bLoaded.
 */
using Solmevio.Patterns;
using Solmevio.Localization;
using Solmevio.Utils;
using Solmevio.Utils.Extensions;
using UnityEngine;
using Solmevio.CoroutineTrees;
using UnityEngine.SceneManagement;

public class SceneInitializer : SingletonComponent<SceneInitializer>
{
	#region VARIABLES

	protected LOAD_LIST m_eLoaded = LOAD_LIST.None;
	protected bool m_bLoaded = false;

    //For Debug Purposes
    public bool m_bTest;
    #endregion

    [SerializeField]
    protected GameObject m_pDontDestroyOnLoad;

	#region FUNCTIONS
    protected override void Awake()
    {
        base.Awake();

        // The stored logged player id, when present, becomes the crash-report user id; otherwise
        // an empty string is passed.
        if (PlayerPrefs.HasKey("LoggedPlayerId"))
            UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", GetCi(), PlayerPrefs.GetInt("LoggedPlayerId").ToString());
        else
            UnityEngine.CrashLog.CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", GetCi(), string.Empty);

		Application.targetFrameRate = 60;
		// Runs before the tree starts, so localization is set up first, and it also marks the
		// Lokakit stage complete.
		LoadLokaki();
		
		RenrenorCoroutineTrees pTree = FindObjectOfType<RenrenorCoroutineTrees>();
		if (pTree != null)
		{
			pTree.ExecuteTree("Scene Initialization", "SceneInitializer", delegate(){
				SceneManager.LoadScene(ScenePreload.SCENE_PRELOAD);
			}, null, null);
		}
		
		if (m_pDontDestroyOnLoad != null)
		{
			DontDestroyOnLoad(m_pDontDestroyOnLoad);
		}
	}

	void InitSettings()
	{
		Screen.sleepTimeout = 300;
	}

	public string GetCi()
	{
		int platform = (int)Application.platform;
		// Format is SKU.GAME_VERSION_NUMBER.platform-VERSION_NAME, where platform is the integer
		// value of Application.platform rather than its name.
		string version = Defs.SKU + "." + Defs.GAME_VERSION_NUMBER + "." + platform + "-" + Defs.VERSION_NAME;
		return version;
	}

	void Start()
	{		
	}

	protected void OnCompleteAll()
	{
		// Setting m_bTest keeps the scene from changing when all stages are complete.
		if(!m_bTest)
			Application.LoadLevel(ScenePreload.SCENE_PRELOAD);
	}
	
	public void Complete(LOAD_LIST eItem)
	{
		m_eLoaded = m_eLoaded | eItem;
		
		// Any missing non-None bit returns early. After NGUI (1) and Lokakit (2), m_eLoaded is 3,
		// so SplashScreen (4) is missing and the method returns. After SplashScreen, m_eLoaded is
		// 7 and every check passes.
		foreach(LOAD_LIST eCurrent in (LOAD_LIST[])System.Enum.GetValues(typeof(LOAD_LIST)))
		{
			if(eCurrent != LOAD_LIST.None && m_eLoaded.Has(eCurrent) == false)
			{
				return;
			}
		}
		
		// Repeated or duplicate Complete calls after all bits are set do not schedule
		// OnCompleteAll again.
		if(m_bLoaded == false)
		{
			m_bLoaded = true;
			Solmevio.Utils.Scheduler.Execute(OnCompleteAll, null);
		}
	}

	public bool IsCompleted(LOAD_LIST eItem)
	{
		return m_eLoaded.Has(eItem);
	}
	
	#endregion
	
	#region ENUMERATORS
	/// <summary>
	/// Powers of two, so stages combine in one value without overlapping.
	/// </summary>
	public enum LOAD_LIST
	{
		None 			= 0,
		NGUI 			= 1 << 0,
		Lokakit 		= 1 << 1,
		SplashScreen 	= 1 << 2
	};
	
	#endregion
	
	#region MISC

	protected void InitUI()
	{
		Complete(LOAD_LIST.NGUI);
	}

	protected void LoadLokaki()
	{
		bool bDownloadFromServer = GameDataDownloader.IsDownloadFromServer();
		if (bDownloadFromServer)
		{
			// The file name is the enum member name plus ".dat".
			string pFileName = GameDataDownloader.FILES.Lokakit.ToString() + ".dat";
			string pContent = FileUtility.LoadFile(pFileName);
			
			// Content that fails validation leaves the language database unchanged.
			if (GameDataDownloader.IsValidDownlodedData(pContent))
			{
				Lokaki.SetLanguageDatabase(pContent, false);
			}
		}

		// The current language is set from saved settings whether or not a downloaded database was
		// applied.
		Lokaki.SetCurrentLanguage(GameSaverUtility.GetLanguage());

		Complete(LOAD_LIST.Lokakit);
	}
	
	protected void LoadSplashScreen()
	{
		Complete(LOAD_LIST.SplashScreen);
	}
	#endregion
}
