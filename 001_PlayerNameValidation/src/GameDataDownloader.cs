using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Utils;
using System;
using Solmevio.Web;
using System.IO;
using Solmevio.JSON;
using Solmevio.Localization;
using Solmevio.Trigger;


public class GameDataDownloader
{
	
	protected class FileExtension : System.Attribute
	{
		public string m_sType;

		public FileExtension(string sType)
		{
			if (sType.StartsWith("."))
				m_sType = sType;
			else
				m_sType = "."+ sType;
		}
	}
	
	
	protected class LocalizedFile : System.Attribute
	{
		public Lokaki.LANGUAGES m_eLocation;
		
		public LocalizedFile(string language)
		{
			if (Enum.IsDefined( typeof( Lokaki.LANGUAGES ), language ))
			{
				m_eLocation = (Lokaki.LANGUAGES) Enum.Parse( typeof( Lokaki.LANGUAGES ), language );
			}
			else
			{
				m_eLocation = Lokaki.GetUsingLanguage();
			}
		}
	}
	
	public enum FILES
	{
		None = 0,

		ServerDefs,

		[FileExtension("txt")]
		Lokakit,
		AppConfig,
		AdSystemConfig,
		CountriesConfig,
		IAPInfo,
		ShoppingInfo,
		OfferPopup,

		Segment,
		SegmentValidators,

		[FileExtension("json")]
		Achievements,

		[FileExtension("json")]
		Quests,

		[FileExtension("json")]
		ImageCollectables,

		BoaCompraConfig,
		PowerupInfo,
		BalanceInfo,
		PlatformPickup,
		TutorialSettings,
		TutorialTriggers,
		IgnoreAppsList,

		[FileExtension("txt")]
		BadWords,

		[FileExtension("json")]
		GoogleEvents,
	}


	private const string RESOURCES_PATH = "GameSettings/";


	protected bool m_bDownloadComplete;
	public bool IsDownloadComplete()
	{
		if( !IsDownloadFromServer() ) return true;
		return m_bDownloadComplete;
	}

	protected bool m_bDownloadSuccess;
	public bool IsDownloadSuccess()
	{
		return m_bDownloadSuccess;
	}

	protected bool IsReady()
	{
		if( !IsDownloadFromServer() ) return true;
		return IsDownloadComplete() && IsDownloadSuccess();
	}

	protected static bool? m_bIsDownloadFromServer;

	
	public DynamicFile[] m_pDynamicFile;
	protected bool m_bAllFilesDone;

	protected int m_iCurrentAttempt;

	protected int m_iDownloadProgress;
	protected int m_iDownloadTotal;


	protected bool m_bHasSaveError;


	public bool HasSaveError()
	{
		return m_bHasSaveError;
	}

	public float GetDownloadProgress()
	{
		if( !IsDownloadFromServer() ) return 1f;
		if( m_iDownloadTotal > 0 )
			return (float)m_iDownloadProgress / (float)m_iDownloadTotal;
		return 0f;
	}

	
	
	
	private static GameDataDownloader m_instance;
	
	public static GameDataDownloader GetInstance()
	{
		if( m_instance == null )m_instance = new GameDataDownloader();
		return m_instance;
	}
	
	public static void Clear()
	{
		if (IsDownloadFromServer())
		{
			if (m_instance!=null && m_instance.m_pDynamicFile != null
			    )
			{
				for(int i=m_instance.m_pDynamicFile.Length-1; i>=0; --i)
					m_instance.m_pDynamicFile[i] = null;
			}
		
		}
		
		m_instance = null;
	}
	
	
	public IEnumerator InitDownloadCoroutine(Action<bool> pCallback)
	{
		m_bDownloadComplete = false;
		
		{
			m_bDownloadComplete = true;
			m_bHasSaveError = false;
			yield return Scheduler.GetInstance().StartCoroutine(InitDownloadGameGeneralFiles());
			OnDownloadComplete(pCallback);
			yield break;
		}
	}
	
	
	
	protected static FILES[] m_vAvailableFiles = null;

	
	
	
	public IEnumerator InitDownloadGameGeneralFiles()
	{
		m_bDownloadSuccess = true;
		
		if(IsDownloadFromServer())
		{
			m_iDownloadProgress = 0;
			
			{
				m_iDownloadTotal = 1;
			}
			
			
			
			GameDataReaderUtility.ClearCache();
			
			m_iCurrentAttempt = 0;


			if (m_pDynamicFile == null)
			{
				Debug.LogError("Dynamic File equals to null (something wrong happened)...");
			}

			string sRoot= GameWebService.GetInstance().GetDownloadSettingsUrl();
						
			
			List<DynamicFile> vXmlsToDownload = new List<DynamicFile>();
			
			for (int i = 0; i < m_pDynamicFile.Length; ++i)
			{
				DynamicFile pDynamicFile = m_pDynamicFile[i];
				
				{
					// Only load saved files when local copy is good version
					if (pDynamicFile.bSaved) 
					{
						if (pDynamicFile.sFullFileName.EndsWith(".db"))
						{
							pDynamicFile.sFileData = FileUtility.LoadFile(pDynamicFile.sFullSaveFileName, false);
						}
						else
						{
							pDynamicFile.sFileData = FileUtility.LoadFile(pDynamicFile.sFullSaveFileName);
						}
						if (IsValidDownlodedData(pDynamicFile.sFileData))
						{
							pDynamicFile.bLoaded = true;
						}
						else
						{
							if (pDynamicFile.GetChangeDate() == "SKIP")
							{
								pDynamicFile.sFileData = GetFileResources(pDynamicFile.eFile);
								pDynamicFile.bLoaded = true;
							}
						}
					}
				}
				
				if(!pDynamicFile.bLoaded)
				{
					string sUrl = sRoot + pDynamicFile.sFullFileName;

					if (sUrl.EndsWith(".db"))
					{
						pDynamicFile.dlBinary = new BinaryToDownload(OnLoadText, sUrl);
					}
					else
					{
						pDynamicFile.RequestFile();
					}
					
					if (pDynamicFile.GetDownloader() != null)
						UtilityWWW.AddToList(pDynamicFile.GetDownloader());
					
					vXmlsToDownload.Add(pDynamicFile);
				}
			}
			
			
			// - Setting up for Progress Bar
			yield return null;
			m_iDownloadTotal = vXmlsToDownload.Count;
			
			

			m_bAllFilesDone = false;
			
			while (!m_bAllFilesDone)
			{
				m_iDownloadProgress = 0;
				m_bAllFilesDone = true;
				
				for (int i = 0; i < vXmlsToDownload.Count; ++i)
				{
					DynamicFile pXmlsToDownload = vXmlsToDownload[i];
					
					if (pXmlsToDownload.GetLoadState() == UtilityWWW.LOAD_STATE.LOADING)
					{
						m_bAllFilesDone = false;
						break;
					}
					else if(pXmlsToDownload.GetLoadState() == UtilityWWW.LOAD_STATE.CONNECTION_FAIL)
					{
						if (pXmlsToDownload.IsGameWebServiceMode())
						{
							pXmlsToDownload.RequestFile();
							if (pXmlsToDownload.GetLoadState() == UtilityWWW.LOAD_STATE.LOADING)
							{
								m_bAllFilesDone = false;
							}
						}
						else
						{
							OnFailDownload(pXmlsToDownload.GetDownloader());
						}
					}
					else if( pXmlsToDownload.GetLoadState() != UtilityWWW.LOAD_STATE.LOADED &&
					   pXmlsToDownload.GetLoadState() != UtilityWWW.LOAD_STATE.NOT_INITIALIZED)
					{
						m_bAllFilesDone = false;
						break;
					}
					else
					{
						m_iDownloadProgress += 1;
						if (!pXmlsToDownload.bDownloaded)
						{
							pXmlsToDownload.bDownloaded = true;
						}
						
						
					}
				}
				
				
				yield return null;
				
			}
			
            for (int i = 0; i < vXmlsToDownload.Count; ++i)
            {
                DynamicFile pDynamicFile = vXmlsToDownload[i];
                bool bSuccess = false;
                
                if((pDynamicFile.GetLoadState() == UtilityWWW.LOAD_STATE.LOADED ||
                    pDynamicFile.GetLoadState() == UtilityWWW.LOAD_STATE.NOT_INITIALIZED))
                {
                    string sXml = null;
                    byte[] vBinary = null;
                    
                    if(pDynamicFile.IsGameWebServiceMode())
                    {
                        sXml = pDynamicFile.GetFileData();
                    }
                    else if (pDynamicFile.dlText != null)
                    {
                        sXml = (string)pDynamicFile.dlText.GetTarget();
                    }
                    else if (pDynamicFile.dlBinary != null)
                    {
                        vBinary = (byte[])pDynamicFile.dlBinary.GetTarget();
                    }
                    
                    if (sXml == null || !sXml.EndsWith(Defs.SERVER_RESPONSE_ERROR_NO_DATA))
                    {
                        bSuccess = true;
                        
                        // SetData with XML or with binary file
                        pDynamicFile.SetData(sXml);
                        
                        pDynamicFile.SetData(vBinary);
                        
                        bool bSaved = pDynamicFile.Save();
                        if (!bSaved)
                        {
                            m_bHasSaveError = true;
                        }
                        
                        RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnDataDownloadFinish, pDynamicFile.eFile, 1.0f);
                        if (pDynamicFile.eFile == FILES.Lokakit)
                        {
                            Lokaki.SetLanguageDatabase(sXml, false);
                        }
                    }
                }
                
                if(!bSuccess)
                {
                    if(pDynamicFile.eFile!=FILES.Lokakit)
                    {
                        m_bDownloadSuccess = false;
                    }
                    Debug.LogWarning("Download Failed: " + pDynamicFile.sFullFileName);
                }
            }
			
			
		}
		
		yield return null;
		
	}
	
	protected void OnDownloadComplete(Action<bool> pCallback)
	{
		pCallback( m_bDownloadComplete );
		
	}
	
	private int[] ParseIntArray(string sStr)
	{
		if( sStr == null || sStr.Length < 3 ) return null;
		
		string[] pSplits = sStr.Split(',');
		int[] vInts = new int[ pSplits.Length ];
		
		int iParseOut = 0;
		for( int i = 0; i < pSplits.Length ; ++i )
		{
			int.TryParse( pSplits[i], out iParseOut );
			vInts[ i ] = iParseOut;
			iParseOut = 0;
		}
		
		return vInts;
	}
	
	public static FILES[] GetFileList()
	{
		if( m_vAvailableFiles == null )
		{
			FILES[] vFilesOfEnum = (FILES[]) System.Enum.GetValues( typeof( FILES ) );
			m_vAvailableFiles = new FILES[ vFilesOfEnum.Length - 1 ];
			for( int i = 0; i < m_vAvailableFiles.Length; ++i )
				m_vAvailableFiles[i] = vFilesOfEnum[i + 1];
		}
		

		
		return m_vAvailableFiles;
	}

	// Test method to retrieve the generated file name of each enum
	public static void Test()
	{
		GameDataDownloader.FILES[] vFilesOfEnum = GetFileList();
		foreach( FILES eFile in vFilesOfEnum )
		{
			Debug.Log(eFile + ".xml");
		}
	}

	public static bool IsValidDownlodedData(string sData)
	{
		if (string.IsNullOrEmpty(sData))
			return false;
		else if(sData == Defs.SERVER_RESPONSE_ERROR_NO_DATA)
			return false;
		else
		{
			return true;
		}
	}

	public static string GetFileName(FILES eFile, bool showExtension = true)
	{
		string sTmpFileName = eFile.ToString();
		string eExtension = ".xml";

		System.Type type = eFile.GetType();

		// Get the type information for the Enumeration we are looking up:
		System.Reflection.MemberInfo[] members = type.GetMember( eFile.ToString() );

        // Grab the member info from the 0 index, we don't care about anything else.
        object[] extensions		= members[0].GetCustomAttributes(typeof(FileExtension), false);
		object[] locations		= members[0].GetCustomAttributes(typeof(LocalizedFile), false);
		
		if (locations!=null && locations.Length >0)
		{
			Lokaki.LANGUAGES eLocation = ((LocalizedFile)(locations[0])).m_eLocation;
			
				sTmpFileName += "_" + eLocation.ToString();
		}

		
		if (showExtension)
		{
			if (extensions.Length > 0 && extensions[0] is FileExtension)
			{
				eExtension = ((FileExtension)( extensions[0] ) ).m_sType;
			}
			return sTmpFileName + eExtension;
		}
		else
		{
			return sTmpFileName;
		}
	}
	
	public string GetFile(FILES eFile)
	{
		if( eFile == FILES.None ) return null;
		
		if(IsDownloadFromServer())
		{
			if( IsReady() )
			{
				for( int i =0; i < m_pDynamicFile.Length; ++i )
				{
					if (m_pDynamicFile[i].eFile == eFile)
					{
						return m_pDynamicFile[i].sFileData;
					}
				}
			}
			else
			{
				string sNameFile = eFile.ToString();
				string guardado = FileUtility.LoadFile(sNameFile + ".dat");
				
				if (IsValidDownlodedData(guardado))
				{
					return guardado;
					
				}
				else
				{
					return GetFileResources(eFile);
				}
			}
		}
		else
		{
			return GetFileResources(eFile);
		}
		
		return null;
	}
	
	
	protected string GetFileResources(FILES eFile)
	{
		string sNameFile = "GameSettings/" + eFile.ToString();
		TextAsset pXml = (TextAsset)Resources.Load(sNameFile, typeof(TextAsset));
		
		if (pXml != null)
		{
			string sFile = pXml.ToString();
			return sFile;
		}
		return null;
	}
	
	public string GetFile(string sFileName)
	{
		FILES eFile = FILES.None;
		if (Enum.IsDefined( typeof(FILES), sFileName ))
		{
			eFile = (FILES) Enum.Parse( typeof(FILES), sFileName );
		}
		else
		{
			Debug.LogWarning( "File Type \"" + sFileName + "\" to download is not defined!" );
		}
		return GetFile(eFile);
	}
	
	
	
	private void OnLoadText(IObjectToLoad loadedObj)
	{
		
	}
	
	// reatempt download
	private void OnFailDownload(IObjectToLoad loadedObj)
	{
		if ((loadedObj == null) || (loadedObj.GetLoader() == null)|| (loadedObj.GetLoader().GetError() == null))
		{
			return;
		}
		
		int iAttemptCount = loadedObj.GetAttemptCount();
		
		
		if (loadedObj.GetLoader().GetError().StartsWith("404"))
		{
			iAttemptCount = Defs.DOWNLOAD_MAX_ATTEMPTS_XML;
			
			return;
		}
		else if (iAttemptCount > m_iCurrentAttempt)
		{
			m_iCurrentAttempt = iAttemptCount;
			
			if (iAttemptCount == Defs.DOWNLOAD_MAX_ATTEMPTS_XML)
			{
				return;
			}
		}
		
		
		if (iAttemptCount < Defs.DOWNLOAD_MAX_ATTEMPTS_XML)
		{
			m_bAllFilesDone = false;
			UtilityWWW.AddToList(loadedObj);
			return;
		}
		
		
	}
	
	public static bool IsDownloadFromServer()
	{
		if (!m_bIsDownloadFromServer.HasValue)
		{
			GameObject goDownloader = GameObject.Find("GameDataDownloader");
			
			if (goDownloader == null)
			{
				
				m_bIsDownloadFromServer = false;
			}
			else
			{
				m_bIsDownloadFromServer = true;
			}
		}
		return m_bIsDownloadFromServer.Value;
	}
	
	// Setting the filenames with the version in the appconfig
	// before trying to auto-load or show updated info
	public void SetFileChangeDate(JsonObjectHelper bundle)
	{
		FILES[] vFilesOfEnum = GameDataDownloader.GetFileList();

		List<DynamicFile> xmlToDownload = new List<DynamicFile>();
		
		for (int i = 0; i < vFilesOfEnum.Length; i++)
		{
			string sFileName = string.Empty;
			FILES eFile = (FILES) vFilesOfEnum[i];
			
			sFileName = GameDataDownloader.GetFileName(eFile, false);
			DynamicFile pDynamicFile = new DynamicFile();
			pDynamicFile.sFileName = sFileName;
			pDynamicFile.sFullFileName = GameDataDownloader.GetFileName(eFile);
			pDynamicFile.sFullSaveFileName = sFileName + ".dat";
			pDynamicFile.bLoaded = false;
			pDynamicFile.sFileData = string.Empty;
			pDynamicFile.dlText = null;
			pDynamicFile.dlBinary = null;
			pDynamicFile.eFile = eFile;

			xmlToDownload.Add(pDynamicFile);
		}


		
		for (int i = 0; i < xmlToDownload.Count; ++i)
		{
			
			DynamicFile pDynamicFile = xmlToDownload[i];
			
			string sChangeDate = string.Empty;
			
			if (IsDownloadFromServer() && bundle != null)
			{
				if (bundle.ContainsKey(pDynamicFile.sFullFileName))
					sChangeDate = bundle.GetString(pDynamicFile.sFullFileName, null);
				else
					continue;
			}
			else
			{
				sChangeDate = DateTime.Now.ToString();
			}
			
			
			// If server says SKIP, no need to get the file again. 
			// just load it from game resources
			if (sChangeDate == "SKIP")
			{
				pDynamicFile.SetChangeDate(sChangeDate);
				pDynamicFile.bSaved = true;
			}
			else
			{
				pDynamicFile.SetChangeDate(sChangeDate);
				string sSavePrefKey = pDynamicFile.GetSavePefKey();
				
				string sPrefChangeDate = UnityEngine.PlayerPrefs.GetString(sSavePrefKey, null);
				
				if( string.IsNullOrEmpty(sSavePrefKey) || sPrefChangeDate !=  sChangeDate)
				{
					pDynamicFile.bSaved = false;
				}
				else
				{
					pDynamicFile.bSaved = true;
				}
			}
		}
		
		m_pDynamicFile = xmlToDownload.ToArray();
	}
	
	
	#if UNITY_EDITOR
	
	// Replaces the file in the Assets/Resources/GameSettings/*.xml and .json 
	// with the ones downloaded, if download was already success 
	public static string ReplaceResourcesWithDownloaded()
	{
		string result;
		
		if (!Application.isPlaying)
		{
			result = "Should execute this while playing game, after download xml";
			Debug.LogError(result);
		}
		else if(GameDataDownloader.IsDownloadFromServer())
		{
			GameDataDownloader pDownloader = GetInstance();
			
			if (pDownloader.IsReady())
			{
				FILES[] vFilesOfEnum = GetFileList();
				
				List<string> changedList = new List<string>();
				
				for (int i = 0; i < vFilesOfEnum.Length; i++)
				{
					FILES eFile = (FILES) vFilesOfEnum[i];
					System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);
					
					string loadedFile = pDownloader.GetFile(eFile);
					string fullFileName = GameDataDownloader.GetFileName(eFile);
					string resourcesPath = RESOURCES_PATH + fullFileName;
					string fullResourcePath = Application.dataPath + "/Resources/" + resourcesPath;
					// if file exists at all in resources
					string resourcesFile = null;
					if (File.Exists(fullResourcePath))
					{
						resourcesFile = File.ReadAllText(fullResourcePath, encoding);
						// the downloaded files have \n and the ones downloaded from disk have \r\n
						resourcesFile = resourcesFile.Replace("\r\n", "\n");
						
						bool replaceFile = false;
						
						if (resourcesFile == null)
							replaceFile = true;
						else if (resourcesFile != loadedFile)
							replaceFile = true;
						
						if (replaceFile)
						{
							File.WriteAllText(fullResourcePath, loadedFile, encoding);
							changedList.Add("updated: " + fullFileName);
						}
					}
				}
				
				
				if (changedList.Count == 0)
				{
					result = "All files are already updated. nothing changed.";
					Debug.Log(result);
				}
				else
				{
					result = changedList.Count + " files changed:\n" + String.Join("\n", changedList.ToArray());
					Debug.Log(result);
				}
			}
			else
			{
				result = "XML not downloaded yet, wait download and call again later.";
				Debug.LogError(result);
			}
		}
		else
		{
			result = "XML is set to use LOCAL resources, should Enable the GameDataDownloader gameobject before playing.";
			Debug.LogError(result);
		}
		
		return result;
	}
	#endif
	
	
}
