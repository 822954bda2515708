/*
 * Queues URL downloads for IObjectToLoad objects and shares each result among all objects asking
 * for the same URL. AddToList attaches a request to a pending Downloader for that URL, answers it
 * from the memory cache or from a file saved earlier, or else creates and queues a new Downloader.
 * Updater, a coroutine on a lazily created GameObject, polls the pending list, moves finished
 * downloaders into the cache, completes them and writes serializable results to disk, stopping
 * once the queue is empty. The lists are static, so every caller shares one queue and one cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Solmevio.Gameplay;
using Solmevio.Utils;
using System.Text;
using System.Security.Cryptography;
using System.IO;


namespace Solmevio.Web
{
    public class UtilityWWW : MonoBehaviour
    {
        /// <summary>
        /// The uppercase names are aliases that share the values of the others, so FROM_CACHE
        /// equals UNLOADED and a switch cannot list both as separate cases.
        /// </summary>
        public enum LOAD_STATE
        {
	        NotStarted,
	        DoneSuccessCache,
            Loading,
            Error,            
            DoneSuccess,
            DoneError,
            Canceled,

            // Names the game uses: an image taken from the cache counts as loaded (FROM_CACHE,
            // UNLOADED); a failed download may be retried (CONNECTION_FAIL) unless it is final (PERM_ERROR).
            NOT_INITIALIZED = NotStarted,
            LOADING = Loading,
            LOADED = DoneSuccess,
            FROM_CACHE = DoneSuccessCache,
            UNLOADED = DoneSuccessCache,
            CONNECTION_FAIL = Error,
            PERM_ERROR = DoneError,
        };
        
        public delegate void Callback(IObjectToLoad loadedImage);

        public static float m_fUpdateInterval = 0.25f;
        
        /// <summary>
        /// Downloaders in progress; at most one per URL, because AddToList joins any request for a
        /// URL already listed here.
        /// </summary>
        protected static List<Downloader> m_lThingsToDo = new List<Downloader>();
        /// <summary>
        /// Finished downloaders reused by URL in AddToList; filled by Updater or when a saved file
        /// is read back, and emptied only by the ClearCache methods and Delete.
        /// </summary>
        protected static List<Downloader> m_lCache = new List<Downloader>();

        public const string DATA_FOLDER = "RenrenorDownloadedData";

        protected static UtilityWWW m_Instance;

        public static UtilityWWW Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    GameObject o = new GameObject("UtilityWWW");

                    m_Instance = o.AddComponent<UtilityWWW>();
                }

                return m_Instance;
            }
        }

        /// <summary>
        /// The host object is activated before StartCoroutine because Unity cannot start a
        /// coroutine on an inactive GameObject, and Updater deactivates it whenever it drains the
        /// queue.
        /// </summary>
        protected static void AddImageLoader(Downloader i)
        {         
            bool bActiveGO = m_lThingsToDo.Count <= 0;
            
            m_lThingsToDo.Add(i);

            if (bActiveGO)
            {
                Instance.gameObject.active = true;            
                Instance.StartCoroutine(Updater());     
            }                    
        }

        /// <summary>
        /// Each pass walks the list with a manual index: a finished entry is removed at i and iSize
        /// drops, so the next entry slides into i unchecked until this pass; for [A done, B, C
        /// done] the pass removes A, keeps B, removes C and leaves [B].
        /// </summary>
        protected static IEnumerator Updater()
        {
            while (true)
            {
                int iSize = m_lThingsToDo.Count;

                for (int i = 0; i < iSize; )
                {
                    Downloader pDownloader = m_lThingsToDo[i];
                    
                    if (pDownloader.IsLoaded())
                    {                    
                        // A finished download is cached only if its downloader uses the cache, and
                        // then also when it failed with a 404, so later requests for a missing URL
                        // are answered from the cache.
                        bool bAddToCache = false;
                        
                        if (pDownloader.UseCache())
                        {
                            if (!pDownloader.HasError())
                            {
                                bAddToCache = true;
                            }
                            else
                            {                            
                                if (pDownloader.GetError().StartsWith("404 Not Found"))
                                {
                                    bAddToCache = true;
                                }
                            }
                        }
                
                        if (bAddToCache)
                        {
                            m_lCache.Add(pDownloader);
                        }
                        
                        // It leaves the pending list and enters the cache before CompleteLoad
                        // runs, so an AddToList for this URL made during completion cannot join
                        // this finished downloader.
                        m_lThingsToDo.RemoveAt(i);            
                        
                        pDownloader.CompleteLoad();

                        // save in local data, if we can ...
                        SaveDownloader(pDownloader);
                        
                        // Objects are cleared only after SaveDownloader, which needs the first
                        // attached object to serialize the result.
                        pDownloader.ClearObjects();
                        
                        iSize--;
                    }
                    else
                    {
                        ++i;
                    }
                }
                
                // With nothing pending the host is deactivated and the coroutine ends; the next
                // AddImageLoader on an empty queue starts a new one.
                if (m_lThingsToDo.Count == 0)
                {
                    Instance.gameObject.SetActive(false);
                    
                    break;
                }
                
                yield return new WaitForSecondsRealTime(m_fUpdateInterval);
            }
        }
        
        /// <summary>
        /// Clears the cache.
        /// </summary>
        public static void ClearCache()
        {
            // Only memory is cleared; files under DATA_FOLDER remain and are read back for
            // ISerializableWWW objects that use the cache.
            m_lCache.Clear();
        }
        
        /// <summary>
        /// Deletes this instance and clears all our data.
        /// </summary>
        public static void Delete()
        {
            m_lCache.Clear();
            m_lThingsToDo.Clear();
            UnityEngine.Object.Destroy(m_Instance);	  
            m_Instance = null;
        }

        /// <summary>
        /// Clears the cache for specified type.
        /// </summary>
        /// <param name="type">Type.</param>
        public static void ClearCache(Type type)
        {
            if( type == null)
            {
                return;
            }
            
            // Walks backwards so RemoveAt does not shift entries not yet visited; each
            // downloader's m_Type must equal the given type exactly.
            for (int i = m_lCache.Count - 1; i >= 0; --i)
            {
                if( m_lCache[i].m_Type == type)
                {
                    m_lCache.RemoveAt(i);
                }
            }
        }
        
        /// <summary>
        /// Clears the cache for specified type.
        /// </summary>
        /// <typeparam name="T">Type to clear the cache for.</typeparam>
        public static void ClearCache<T>() where T : IObjectToLoad
        {
            Type pType = typeof(T);
            ClearCache(pType);
        }

        /// <summary>
        /// Clears the cache on disk.
        /// </summary>
        public static void ClearCacheDisk()
        {
            FileUtility.DeleteDirectory(DATA_FOLDER);
        }

        /// <summary>
        /// Cancels all downloads.
        /// </summary>
        public static void CancelAllDownloads()
        {
            // After the queue is emptied, the running Updater finds the list empty on its next
            // pass and shuts the host down.
            for( int i = 0; i < m_lThingsToDo.Count; i++)
            {
                m_lThingsToDo[i].CancelAll();
            }

            m_lThingsToDo.Clear();
        }
        
        /// <summary>
        /// Stops at the first pending downloader whose Remove accepts the object; that downloader
        /// stays queued even if nothing else is attached to it.
        /// </summary>
        public static bool Cancel(IObjectToLoad obj )
        {
            for( int i = 0 ; i < m_lThingsToDo.Count; i++)
            {
                if(m_lThingsToDo[i].Remove(obj))
                {
                    return true;
                }
            }
            
            return false;
        }
        
        public enum ADD_RESULT
        {
            NotLoadable,
            AddedToList,
            LoadedFromCache,
            CreatedNew,

            ALREADY_IN_CACHE = LoadedFromCache,
            ISLOADED = LoadedFromCache,
        };
        
        /// <summary>
        /// Adds the given obect to a download queue (will actually create a Downloader object for it.
        /// In queuing it will check if
        ///  - we are already downloading the content to the given url.
        ///  - we have a cache of the content.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        /// <param name="objectToLoad">Object to load.</param>
        public static ADD_RESULT AddToList(IObjectToLoad objectToLoad)
        {
            // A non-loadable object is told through OnLoadError, while one already Loading is
            // refused silently with the same result.
            if( !objectToLoad.IsLoadable())
            {
                objectToLoad.OnLoadError("Not loadable");
                
                return ADD_RESULT.NotLoadable;
            }
            
            if( objectToLoad.GetLoadState() == LOAD_STATE.Loading)
            {
                return ADD_RESULT.NotLoadable;
            }
            
            // URLs are compared with string Equals, so the lookups below need exactly the same
            // text, case and query included.
            string sUrl = objectToLoad.m_sUrl;
            
            // try to find a pending download for an object of the same URL
            for (int i = 0; i < m_lThingsToDo.Count; ++i)
            {
                Downloader pDownloader = m_lThingsToDo[i];
                
                if (pDownloader.m_sURL.Equals(sUrl))
                {
                    pDownloader.AddObjectToLoad(objectToLoad);
                    return ADD_RESULT.AddedToList;
                }
            }

            // try to find a cache result
            if(objectToLoad.bUseCache == true)
            {
                // A hit copies the cached value into the object and, for ObjectToDownloadBase
                // objects, also runs OnLoadFromCache.
                for( int i = 0; i < m_lCache.Count; ++i)
                {
                    Downloader pDownloader = m_lCache[i];
                    if(pDownloader.m_sURL.Equals(sUrl))
                    {
                        objectToLoad.ApplyContentValue(pDownloader.GetCacheValue());
                        
                        if( objectToLoad is ObjectToDownloadBase)
                        {
                            ((ObjectToDownloadBase)objectToLoad).OnLoadFromCache();
                        }
                        return ADD_RESULT.LoadedFromCache;
                    }
                }
                
                // check if we don't have the cache ...             
                if(objectToLoad is ISerializableWWW)
                {
                    ISerializableWWW pSerializableWWW = (ISerializableWWW)objectToLoad;
                    
                    // A file saved under the URL's hash is parsed by the object itself and wrapped
                    // in a Downloader placed straight into the memory cache, never queued.
                    if(IsSaved(sUrl))
                    {
                        Downloader pSavedDownloader = new Downloader(sUrl, false);
                        string sPersistentUrl = GetPersistentUrlName(sUrl);
                        bool bEncrypt = false; 
                        
                        object objectContent = pSerializableWWW.ParseBytes(FileUtility.LoadFileBytes(sPersistentUrl, bEncrypt));
                        
                        pSavedDownloader.SetCacheValueForced(objectContent);
                        
                        m_lCache.Add(pSavedDownloader);
                        
                        // The recursive call now finds that cache entry by URL and returns
                        // LoadedFromCache, just like an ordinary cache hit.
                        return AddToList(objectToLoad);
                    }
                }
            }
            
            // create and trigger the download
            Downloader pNextDownloader = new Downloader(sUrl, true);
            pNextDownloader.AddObjectToLoad(objectToLoad);
            AddImageLoader(pNextDownloader);
            
            return ADD_RESULT.CreatedNew;
        }



        #region Game Based Additons
        
        public static ADD_RESULT LoadImage(GameObject go, string sUrl)
        {
            ImageToDownload pItem = new ImageToDownload(go, sUrl);
            return AddToList(pItem);
        }
        #endregion
        
        public static bool IsSaved( string sUrl )
        {
            string sPersistentUrl = GetPersistentUrlName(sUrl);
            return FileUtility.ExistsFile(sPersistentUrl);
        }


        public static string GetPersistentUrlName( string sUrl )
        {
            // Hashing maps any URL to a fixed-length file name with no path characters, stored
            // directly inside DATA_FOLDER.
            string sPath = ComputeHash(sUrl);
            string sPersistentPath = Path.Combine(DATA_FOLDER, sPath);
            return sPersistentPath;
        }
        
        /// <summary>
        /// Returns the MD5 digest of the string's bytes as lowercase hex, two characters per byte
        /// and 32 in all; a byte of 10 becomes "0a".
        /// </summary>
        public static string ComputeHash(string s)
        {
            HashAlgorithm obj = null;

            obj = new MD5CryptoServiceProvider();

            if (obj == null)
            {
                return s;
            }

            var hash = obj.ComputeHash(UTF8Encoding.Default.GetBytes(s));

            if(hash != null)
            {
                var sb = new StringBuilder(string.Empty);

                for (int i = 0; i < hash.Length; ++i)
                {
                    sb.Append(hash[i].ToString("x2") );
                }

                return sb.ToString();
            }

            return s;
        }
        
        /// <summary>
        /// Runs for each finished downloader in Updater and writes to disk only when the first
        /// attached object implements ISerializableWWW, using that object's ToBytes on the cached
        /// value.
        /// </summary>
        protected static void SaveDownloader( Downloader pDownloader )
        {
            if(pDownloader != null)
            {
                IObjectToLoad obj = pDownloader.GetFirstObject();

                if(obj is ISerializableWWW)
                {
                    ISerializableWWW pSerializable = obj as ISerializableWWW;
                    byte[] aBytes = pSerializable.ToBytes(pDownloader.GetCacheValue());
                    string sPersistedUrl = GetPersistentUrlName(pDownloader.m_sURL);
                    bool bResult = FileUtility.SaveFile(sPersistedUrl, aBytes);
                }
            }
        }
    }
}
