/*
 * Owns the configured platform prefabs, each with a name and pool size, and serves them by name.
 * Awake builds one spawn pool per config under this transform, then groups config names by the
 * floor themes each prefab declares, which GetFloorsByTheme reads. Spawn takes an instance from
 * the named config's pool, and the static Despawn hands it back and deactivates it. Name lookups
 * use linear search, while a lazily built name dictionary and a selector dictionary keyed by level
 * are also offered.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Solmevio.Spawnpool;

public class PlatformPrefabManager : MonoBehaviour
{
    [SerializeField]
    List<PlatformSelector> m_SelectorList;

    [HideInInspector]
    [SerializeField]
    List<PlatformPrefabConfig> m_pPlatformPrefabConfigList;

    Dictionary<string, PlatformPrefabConfig> m_pPlatformPrefabConfigDictionary;
    Dictionary<string, PlatformSelector> m_SelectorsDictionary;
    Dictionary<Platform.Floor, List<string>> m_FloorDictionary; 

    /// <summary>
    /// ToDictionary throws if two selectors share a level, and each call builds a new dictionary.
    /// </summary>
    public Dictionary<string, PlatformSelector> GetSelectors()
    {
        return m_SelectorList.ToDictionary(s => s.level);
    }


    /// <summary>
    /// Returns the first matching config's prefab. An unknown name logs an error and falls back to
    /// the first config's prefab, so an empty list throws here.
    /// </summary>
    public PlatformPosition GetPlatformByname(string sName)
    {
        for (int i = 0; i < m_pPlatformPrefabConfigList.Count; i++)
        {
            if (m_pPlatformPrefabConfigList[i].Name == sName)
            {
                return (m_pPlatformPrefabConfigList[i].Prefab);
            }
        }
        Debug.LogError("Didn't find platform by name[" + sName + "]");
        return m_pPlatformPrefabConfigList[0].Prefab;
    }

    /// <summary>
    /// Unlike GetPlatformByname, this returns null for an unknown name, and Spawn relies on that.
    /// </summary>
    public PlatformPrefabConfig GetPlatformPrefabByname(string sName)
    {
        foreach (PlatformPrefabConfig config in PlatformPrefabConfigList)
        {
            if (config.Name == sName)
                return config;
        }

        return null;
    }

    public List<PlatformPrefabConfig> PlatformPrefabConfigList
    {
        get { return m_pPlatformPrefabConfigList; }
        set 
        {
            m_pPlatformPrefabConfigList = value;
        }
    }

    public Dictionary<string, PlatformPrefabConfig> PlatformPrefabConfigDictionary
    {
        get 
        {
            // Built on first read from the list as it is at that moment, so later list edits don't
            // show unless the setter replaces it. Duplicate names make Add throw.
            if (m_pPlatformPrefabConfigDictionary == null)
            {
                m_pPlatformPrefabConfigDictionary = new Dictionary<string,PlatformPrefabConfig>();
                for (int i = 0; i < PlatformPrefabConfigList.Count; i++)
                {
                    m_pPlatformPrefabConfigDictionary.Add(PlatformPrefabConfigList[i].Name,PlatformPrefabConfigList[i]);
                }    
            }
            return m_pPlatformPrefabConfigDictionary;
        }
        set 
        { 
            m_pPlatformPrefabConfigDictionary = value; 
        }
    }

    public Dictionary<string, PlatformSelector> SelectorsDictionary
    {
        get
        {  
            if (m_SelectorsDictionary == null)
            {
                m_SelectorsDictionary = GetSelectors(); 
            }
            return m_SelectorsDictionary;
        }
        set
        {
            m_SelectorsDictionary = value;
        }
    }

    public List<string> GetFloorsByTheme(Platform.Floor eFloor)
    {
        List<string> pPlatformList = null;
        // Needs StoreFloors, run in Awake, to have built m_FloorDictionary first; a floor that no
        // prefab declares yields null.
        m_FloorDictionary.TryGetValue(eFloor,out pPlatformList);
        return pPlatformList;
    }

    protected void Awake()
    {
        Transform tr = transform;

        // Pools are created before floors are stored. A config whose prefab has no game object
        // logs an error and gets no pool, and Spawn reports that later.
        for (int i = 0; i < m_pPlatformPrefabConfigList.Count; i++)
        {
            m_pPlatformPrefabConfigList[i].InitPool(tr);
        }

        StoreFloors(); // Make dictionary of floors.
    }

    [ContextMenu("Dump available floors per theme")]
    public void DumpFloorsInEditor()
    {
        StoreFloors();
        foreach (KeyValuePair<Platform.Floor, List<string>> pItem in m_FloorDictionary)
        {
            string sPlatformList = string.Empty;
            foreach (string name in pItem.Value)
            {
                sPlatformList += "[" + name + "] ";
            }

            Debug.Log("DUMP [" + pItem.Key + "]: " + sPlatformList);
        }
    }

    public void StoreFloors()
    {
        // Rebuilt from nothing, so repeated calls such as the dump add no duplicates across calls.
        // If prefabs A and B both declare Default, that entry becomes [A, B] in list order; a
        // prefab listing one floor twice adds its name twice.
        m_FloorDictionary = new Dictionary<Platform.Floor, List<string>>();

        foreach (PlatformPrefabConfig platformPrefabConfig in m_pPlatformPrefabConfigList)
        {
            foreach (PlatformFloor floor in (platformPrefabConfig.Prefab.PlatformFloors))
            {
                if (!m_FloorDictionary.ContainsKey(floor.floor))
                {
                    m_FloorDictionary.Add(floor.floor, new List<string>());
                }
                
                List<string> pPlatformList;
                m_FloorDictionary.TryGetValue(floor.floor, out pPlatformList);
                if (pPlatformList != null)
                {
                    pPlatformList.Add((platformPrefabConfig.Name));
                }
            }
        }
    }

    /// <summary>
    /// Returns null when the name is unknown or its pool was never created; otherwise the pool
    /// places the instance at vPosition under pParent.
    /// </summary>
    public PlatformPosition Spawn(string sName, Vector3 vPosition, Transform pParent)
    {
        PlatformPrefabConfig pConfig = GetPlatformPrefabByname(sName);
        if (pConfig != null)
        {

            if (pConfig.SpawnPool == null)
            {
                Debug.LogError("No pool found for obstacle with name[" + sName + "]");
                return null;
            }

            return pConfig.SpawnPool.Spawn<PlatformPosition>(vPosition,null, pParent);                
        }
        return null;
    }

    public static void Despawn(PlatformPosition pObj)
    {
        // The callback passed to the platform's own Despawn hides the object.
        pObj.Despawn(() => { pObj.cachedGameObject.SetActive(false); });
    }

    #region classes
    [System.Serializable]
    public class PlatformPrefabConfig
    {
        public string Name;
        public PlatformPosition Prefab;
        public int PoolSize;
        SpawnPool m_pSpawnPool;

        public PlatformPrefabConfig(string sName, PlatformPosition pPrefab, int iPoolSize)
        {
            Name = sName;
            Prefab = pPrefab;
            PoolSize = iPoolSize;
        }

        public SpawnPool SpawnPool
        {
            get { return m_pSpawnPool; }
            set { m_pSpawnPool = value; }
        }

        public void InitPool(Transform pParent)
        {
            if (Prefab.cachedGameObject == null)
            {
                Debug.LogError("Null prefab! Name[" + Name + "] Please add it!");
                return; 
                
            }
            // The pool is named after the config, sized by PoolSize, and parented under the
            // manager.
            m_pSpawnPool = SpawnPool.Create(Prefab.cachedGameObject, Name + "_Pool", true, PoolSize);
            m_pSpawnPool.transform.SetParent(pParent);
        }
    }
    #endregion
}
