using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Spawnpool
{
	[AddComponentMenu("Clb/Pool Manager/Spawn Pool")]
	public class SpawnPool : MonoBehaviour, IPool
	{
		public string m_PoolName;

		[SerializeField]
		protected GameObject m_Prefab;
		protected bool m_bStarted = false;

		public bool m_PreloadInstances = true;
		public int m_PreloadAmount = 0;
		public int m_AllocSize = 1;
		public int m_LimitInstances = 0;

		public bool m_Persistent = false;
		public bool m_DisablePrefab = false;
		public bool m_bDisableAtPreload = false;

		protected readonly List<GameObject> m_lInstances = new List<GameObject>();
		protected int m_iAvailableCount = 0;
		private int m_iTotalCount = 0;

		protected PoolManager.ACTION_FLAG m_actionFlags;
		protected bool m_bChanged = true;
		protected bool m_bPrefabHasPoolObject = false;
		protected Transform m_tTransform;

		private int m_iLastSearchIndex = 0;

		#region Properties
		public int AvailableCount
		{
			get
			{
				RecalcCounters();
				return m_iAvailableCount;
			}
		}

		public int ActiveCount
		{
			get
			{
				RecalcCounters();
				return Count - m_iAvailableCount;
			}
		}

		public int Count
		{
			get { return m_lInstances.Count; }
		}
		#endregion

		#region Unity Lifecycle
		protected virtual void Awake()
		{
			if (m_DisablePrefab && m_Prefab != null)
			{
				m_Prefab.gameObject.SetActive(false);
			}
		}

		public virtual void Start()
		{
			// Every public entry point calls Start, so the pool works even before Unity runs
			// Start; this guard keeps setup to one run.
			if (m_bStarted)
			{
				return;
			}

			m_bStarted = true;
			// At least 1, so growing an exhausted pool always creates something.
			m_AllocSize = Mathf.Max(m_AllocSize, 1);

			// If the manager refuses the pool, its GameObject is destroyed and nothing is
			// preloaded.
			if (PoolManager.GetInstance().Add(this) == false)
			{
				Destroy(gameObject);
				return;
			}
			else if (m_Persistent == true)
			{
				// If this pool is persistent, then unparent it
				transform.SetParent(null);
				DontDestroyOnLoad(gameObject);
				DontDestroyOnLoad(this);
			}

			if (m_Prefab)
			{
				// Checked once here. GetPoolObject relies on this flag, so an IPoolObject added to
				// the prefab later is not seen.
				if (m_Prefab.GetComponent(typeof(IPoolObject)) != null)
				{
					m_bPrefabHasPoolObject = true;
				}
				else
				{
					m_bPrefabHasPoolObject = false;
				}
			}

			if (m_PreloadInstances == true)
			{
				InitPreload();
				if (m_bDisableAtPreload)
				{
					for (int iIdx = 0; iIdx < m_lInstances.Count; ++iIdx)
					{
						m_lInstances[iIdx].SetActive(false);
					}
				}
			}
		}

		protected virtual void OnDestroy()
		{
			// Destroys every instance, including spawned ones, before the pool leaves the manager.
			Clear(false);
			if (PoolManager.GetInstance() != null)
			{
				PoolManager.GetInstance().Remove(this);
			}

			m_lInstances.Clear();
		}
		#endregion

		public GameObject GetPrefab()
		{
			return m_Prefab;
		}

		#region Spawn / Create Prefabs
		protected virtual void InitPreload()
		{
			if (m_Prefab != null)
			{
				for (int i = Count; i < m_PreloadAmount; ++i)
				{
					if (IsFull())
					{
						break;
					}

					CreateInstance();
				}
			}
		}

		public string GetName()
		{
			// A blank or whitespace-only pool name falls back to the GameObject's name.
			if (m_PoolName.Trim().Equals(string.Empty))
			{
				return gameObject.name;
			}

			return m_PoolName;
		}

		protected virtual GameObject GetFirstAvailable()
		{
			if (IsFull() == true)
			{
				return null;
			}

			GameObject pInstance = null;
			int iCount = m_lInstances.Count;
			for (int iSearchIdx = 0; iSearchIdx < iCount; ++iSearchIdx)
			{
				// Round-robin search that starts just after the last hit and wraps to 0, so
				// recently returned instances are not handed out first. With 4 instances and the
				// last index at 3, the search starts at 0.
				m_iLastSearchIndex = ++m_iLastSearchIndex >= iCount ? 0 : m_iLastSearchIndex;
				pInstance = m_lInstances[m_iLastSearchIndex];
				if (IsInstanceAvailable(pInstance) == true)
				{
					return pInstance;
				}
			}

			// at this point we can see we've already used all the instances, so
			// we have to add more
			m_AllocSize = Mathf.Max(m_AllocSize, 1);
			pInstance = null;
			// Grows by m_AllocSize and returns the first new instance; the rest stay inactive for
			// later calls. With alloc 3, limit 5 and 4 instances, only one is created and
			// returned.
			for (int iIteration = 0; iIteration < m_AllocSize; ++iIteration)
			{
				if (pInstance == null)
				{
					pInstance = CreateInstance();
				}
				else
				{
					CreateInstance();
				}

				// Break out early if the pool is beyond the limit
				if (HasLimit() && Count >= m_LimitInstances)
				{
					break;
				}
			}

			return pInstance;
		}

		public virtual bool IsInstanceAvailable(GameObject instance)
		{
			// Available means inactive. A destroyed or null entry is never available and marks the
			// counters stale.
			return NotNullInstance(instance) && !instance.activeSelf;
		}

		protected bool NotNullInstance(GameObject instance)
		{
			if (instance == null)
			{
				// Setting the flag makes the next CalcAvailableCount prune destroyed entries from
				// the list.
				m_bChanged = true;
				return false;
			}

			return true;
		}

		protected virtual bool IsInPool(GameObject instance)
		{
			if (instance == null)
			{
				return false;
			}

			return m_lInstances.Contains(instance);
		}

		protected bool HasLimit()
		{
			return m_LimitInstances > 0;
		}

		protected bool IsFull()
		{
			// Full only when a limit is set, the count has reached it, and no instance is
			// inactive. A limit of 0 or less means the pool grows without bound.
			return HasLimit() == true && Count >= m_LimitInstances && AvailableCount == 0;
		}

		protected virtual bool IsFree()
		{
			// The preload amount is the size ClearExcess trims down to.
			return Count <= m_PreloadAmount;
		}
		#endregion

		#region Public methods

		public PoolManager.ACTION_FLAG ActionFlag
		{
			get { return m_actionFlags; }
			set { m_actionFlags = value; }
		}

		/// <summary>
		/// Clears all instances and reset the pool back to Preload.
		/// </summary>
		/// <param name="bMaintainSpawned">Whether we need to remove all the instances or just the unused one</param>
		public void Reset(bool bMaintainSpawned)
		{
			// Spawned instances are either destroyed or, with bMaintainSpawned, despawned and
			// returned under the pool. Inactive ones are always destroyed, then the preload
			// refills the pool.
			Start();

			for (int i = Count - 1; i >= 0; --i)
			{
				GameObject instance = m_lInstances[i];

				if (NotNullInstance(instance))
				{
					// Despawn every one
					if (bMaintainSpawned == false || (bMaintainSpawned == true && IsInstanceAvailable(instance)))
					{
						m_lInstances.RemoveAt(i);
						RemoveInstance(instance);
					}
					else if (bMaintainSpawned == true)
					{
						ResetParent(instance);
						Despawn(instance);
					}
				}
			}

			// preload our new instances
			InitPreload();
		}

		/// <summary>
		/// Removes the instances of the pool.
		/// </summary>
		/// <param name="bMaintainSpawned">If set to <c>true</c> the spawned instances are kept.</param>
		public void Clear(bool bMaintainSpawned)
		{
			Start();

			for (int i = Count - 1; i >= 0; --i)
			{
				GameObject instance = m_lInstances[i];

				if (NotNullInstance(instance))
				{
					// Despawn every one
					bool bDespawned = true;
					if (bMaintainSpawned == true && !IsInstanceAvailable(instance))
					{
						bDespawned = false;
					}

					if (bDespawned == true)
					{
						RemoveInstance(instance);
					}
				}
			}
		}

		/// <summary>
		/// Removes inactive instances first. Spawned ones are removed only when bMaintainSpawned is
		/// false and the pool is still above the preload amount.
		/// </summary>
		public void ClearExcess(bool bMaintainSpawned)
		{
			Start();

			if (IsFree())
			{
				return;
			}

			// Remove from least recently used first
			for (int i = Count - 1; i >= 0; --i)
			{
				GameObject instance = m_lInstances[i];

				// Despawn every one
				if (IsInstanceAvailable(instance))
				{
					RemoveInstance(instance);
					if (IsFree())
					{
						break;
					}
				}
			}

			if (bMaintainSpawned || IsFree())
			{
				return;
			}

			// Remove from least recently used first
			for (int i = Count - 1; i >= 0; --i)
			{
				RemoveInstance(m_lInstances[i]);
				if (IsFree())
				{
					break;
				}
			}
		}

		public virtual void ResetParent(GameObject instance)
		{
			if (NotNullInstance(instance))
			{
				Transform t = instance.transform;
				t.SetParent(GetTransform());
				t.localPosition = Vector3.zero;
			}
		}

		public bool IsStarted()
		{
			return m_bStarted;
		}

		public Transform GetTransform()
		{
			if (m_tTransform == null)
			{
				m_tTransform = gameObject.transform;
			}

			return m_tTransform;
		}

		/// <summary>
		/// Gets all instances.
		/// </summary>
		/// <returns>All instances.</returns>
		public virtual GameObject[] GetAllInstances()
		{
			Start();
			return m_lInstances.ToArray();
		}

		public virtual GameObject[] GetAllActiveInstances()
		{
			Start();

			// Returns null rather than an empty array when nothing is active.
			if (ActiveCount <= 0)
			{
				return null;
			}

			if (ActiveCount == Count)
			{
				return GetAllInstances();
			}

			GameObject[] results = new GameObject[ActiveCount];
			GameObject instance;
			int iCurrIndex = 0;

			for (int i = 0; i < m_lInstances.Count; ++i)
			{
				instance = m_lInstances[i];
				if (IsInstanceAvailable(instance) == false)
				{
					results[iCurrIndex++] = instance;
				}
			}

			return results;
		}

		public virtual T[] GetAllActiveInstances<T>() where T : Component
		{
			Start();

			if (ActiveCount <= 0)
			{
				return null;
			}

			// Returns null when the prefab itself lacks T, even if instances are active.
			if (m_Prefab.GetComponent<T>() == null)
			{
				return null;
			}

			T[] results = new T[ActiveCount];
			GameObject instance;
			int iCurrIndex = 0;

			for (int i = 0; i < m_lInstances.Count; ++i)
			{
				instance = m_lInstances[i];
				if (IsInstanceAvailable(instance) == false)
				{
					results[iCurrIndex++] = instance.GetComponent<T>();
				}
			}

			return results;
		}

		/// <summary>
		/// Deactivates all instances and restore them back to the parent.
		/// </summary>
		/// <param name="fDelay">Delay before deactivating all the instances</param>
		public void DespawnAll(float fDelay)
		{
			Invoke("DespawnAll", fDelay);
		}

		#endregion Public methods

		#region Spawn

		/// <summary>
		/// Spawns a prefab instance
		/// </summary>
		public virtual GameObject Spawn(Vector3? vInitPos = null, Quaternion? qRotation = null, Transform pParent = null)
		{
			Start();
			GameObject spawned = GetFirstAvailable();

			if (NotNullInstance(spawned))
			{
				Transform t = spawned.transform;

				if (vInitPos != null || qRotation != null || pParent != null)
				{
					if (pParent != null)
					{
						t.SetParent(pParent);
					}
					if (vInitPos != null)
					{
						t.localPosition = (Vector3)vInitPos;
					}
					if (qRotation != null)
					{
						t.localRotation = (Quaternion)qRotation;
					}
				}

				InitSpawn(spawned);
				m_bChanged = true;
				OnSpawn(spawned);
			}

			return spawned;
		}

		/// <summary>
		/// Spawn a GameObject prefab with a component.
		/// </summary>
		/// <typeparam name="T">Component type needed.</typeparam>
		/// <param name="vInitPos">The Vector3 init pos.</param>
		/// <param name="qRotation">The Quaternion rotation.</param>
		/// <returns>An instance of the instantiated object with the component attached.</returns>
		public virtual T Spawn<T>(Vector3? vInitPos = null, Quaternion? qRotation = null, Transform pParent = null) where T : Component
		{
			GameObject pGo = Spawn(vInitPos, qRotation, pParent);

			if (pGo != null)
			{
				return pGo.GetComponent<T>();
			}

			return null;
		}

		protected virtual void InitSpawn(GameObject instance)
		{
			instance.SetActive(true);
		}
		#endregion Spawn

		#region Despawn

		/// <summary>
		/// Deactivates a prefab instance
		/// </summary>
		/// <param name="instance">The instance to be deactivated</param>
		/// <param name="bResetParent">Whether or not to reset the instance's parent</param>
		public virtual void Despawn(GameObject instance, bool bResetParent)
		{
			Start();

			if (MayDespawn(instance) == true)
			{
				CompleteDespawn(instance);

				// Need to reset the parent last..
				// People might listen to the despawn to get the instance
				// and if we reset the parent first then the early subscriber
				// will never have the instance
				if (bResetParent)
				{
					ResetParent(instance);
				}

				OnDespawn(instance);
				m_bChanged = true;
			}
		}

		/// <summary>
		/// Deactivate a prefab instance
		/// </summary>
		/// <param name="instance">The instance to be deactivated.</param>
		public virtual void Despawn(GameObject instance)
		{
			Despawn(instance, false);
		}

		/// <summary>
		/// Check whether or not it is OKAY to despawn the instance into the pool.
		/// </summary>
		/// <param name="instance">The instance to test.</param>
		protected virtual bool MayDespawn(GameObject instance)
		{
			return IsInPool(instance) == true && IsInstanceAvailable(instance) == false;
		}

		protected virtual void CompleteDespawn(GameObject instance)
		{
			instance.SetActive(false);
		}

		/// <summary>
		/// Deactivates a prefab instance with a delay
		/// </summary>
		/// <param name="instance">The instance to be deactivated</param>
		/// <param name="fDelay">The float fDelay</param>
		public void Despawn(GameObject instance, float fDelay, bool bResetParent)
		{
			if (fDelay > 0.0f)
			{
				// The delay is started only for members of this pool. Despawn checks again when
				// the delay ends, so an instance despawned in the meantime is left alone.
				if (IsInPool(instance) == true)
				{
					OnDespawnIn(instance, fDelay);
					StartCoroutine(DespawnAfter(instance, fDelay, bResetParent));
				}
			}
			else
			{
				Despawn(instance, bResetParent);
			}
		}

		/// <summary>
		/// Despawn the specified instance and fDelay.
		/// </summary>
		/// <param name="instance">The instance to be deactivated</param>
		/// <param name="fDelay">The float fDelay</param>
		public void Despawn(GameObject instance, float fDelay)
		{
			Despawn(instance, fDelay, false);
		}

		/// <summary>
		/// Coroutine to despawn after a delay
		/// </summary>
		/// <returns>The after.</returns>
		/// <param name="instance">The instance to deactivate</param>
		/// <param name="fDelay">The float delay before despawning the instance</param>
		protected virtual IEnumerator DespawnAfter(GameObject instance, float fDelay, bool bResetParent)
		{
			yield return new WaitForSeconds(fDelay);
			Despawn(instance, bResetParent);
		}

		/// <summary>
		/// Deactivates all instances and restore them back to the parent.
		/// </summary>
		public void DespawnAll()
		{
			{
				GameObject instance;
				for (int i = 0; i < m_lInstances.Count; ++i)
				{
					instance = m_lInstances[i];
					Despawn(instance);
					ResetParent(instance);
				}
			}
		}
		#endregion Despawn

		#region Private/Protected methods

		/// <summary>
		/// Create a new instance of the specified prefab 
		/// </summary>
		public virtual GameObject CreateInstance()
		{
			Start();

			if (m_Prefab == null)
			{
				Debug.LogWarning(name + " needs a valid prefab reference!", gameObject);
				return null;
			}

			// The total only ever increases, so suffixes stay unique after removals: the 7th
			// creation gets " 007", and past 999 the suffix gets more digits.
			++m_iTotalCount;
			GameObject instance = Instantiate(m_Prefab);
			OnCreate(instance);
			// New instances start inactive and under the pool's transform, which is what marks
			// them as available.
			CompleteDespawn(instance);
			ResetParent(instance);
			instance.name += string.Format(" {0:000}", m_iTotalCount);
			m_lInstances.Add(instance);
			m_bChanged = true;
			return instance;
		}

		public virtual void RemoveInstance(GameObject instance)
		{
			m_lInstances.Remove(instance);
			Destroy(instance);
			m_bChanged = true;
		}

		/// <summary>
		/// The available count is cached and rebuilt only after something has flagged a change.
		/// </summary>
		protected virtual void RecalcCounters()
		{
			if (m_bChanged == true)
			{
				m_bChanged = false;
				CalcAvailableCount();
			}
		}

		protected virtual void CalcAvailableCount()
		{
			m_iAvailableCount = 0;

			// Walk backwards so RemoveAt does not skip the element after a removed one.
			for (int i = m_lInstances.Count - 1; i >= 0; --i)
			{
				GameObject instance = m_lInstances[i];
				if (instance == null)
				{
					m_lInstances.RemoveAt(i);
				}

				if (IsInstanceAvailable(instance))
				{
					m_iAvailableCount++;
				}
			}
		}
		#endregion

		#region Events
		protected virtual void OnSpawn(GameObject instance)
		{
			IPoolObject pPoolObject = GetPoolObject(instance);
			if (pPoolObject != null)
			{
				pPoolObject.OnSpawn();
			}
		}

		protected virtual void OnDespawn(GameObject instance)
		{
			IPoolObject pPoolObject = GetPoolObject(instance);
			if (pPoolObject != null)
			{
				pPoolObject.OnDespawn();
			}
		}

		protected virtual void OnDespawnIn(GameObject instance, float fTime)
		{
			IPoolObject pPoolObject = GetPoolObject(instance);
			if (pPoolObject != null)
			{
				pPoolObject.OnDespawnIn(fTime);
			}
		}

		protected virtual void OnCreate(GameObject instance)
		{
			IPoolObject pPoolObject = GetPoolObject(instance);
			if (pPoolObject != null)
			{
				pPoolObject.PoolOwner = this;
			}
		}

		protected virtual IPoolObject GetPoolObject(GameObject instance)
		{
			// Skips the GetComponent lookup for prefabs that had no IPoolObject at Start.
			if (m_bPrefabHasPoolObject == true)
			{
				return instance.GetComponent(typeof(IPoolObject)) as IPoolObject;
			}

			return null;
		}
		#endregion

		#region Static methods
		/// <summary>
		/// Automatically creates a pool from a prefab gameObject
		/// </summary>
		/// <typeparam name="T">Type prefab requested</typeparam>
		/// <param name="prefab">The GameObject Prefab</param>
		/// <param name="sName">The Pool Name</param>
		/// <param name="bPreload">Whether or not to preload instances</param>
		/// <param name="iPreloadAmount">The number of instances to preload</param>
		public static T Create<T>(GameObject prefab, string sName, bool bPreload, int iPreloadAmount, int iLimitInstances = 0) where T : SpawnPool
		{
			GameObject pGo = new GameObject(sName);
			T spawnPool = pGo.AddComponent<T>();
			// Fields are set right after AddComponent. Start runs later, so preload sees these
			// values.
			spawnPool.m_Prefab = prefab;
			spawnPool.m_PoolName = sName;
			spawnPool.m_PreloadInstances = bPreload;
			spawnPool.m_PreloadAmount = iPreloadAmount;
			spawnPool.m_LimitInstances = iLimitInstances;

			return spawnPool;
		}

		public static SpawnPool Create(GameObject prefab, string sName, bool bPreload, int iPreloadAmount, int iLimitInstances = 0)
		{
			return Create<SpawnPool>(prefab, sName, bPreload, iPreloadAmount, iLimitInstances);
		}

		public static SpawnPool Create(GameObject prefab, int iPreloadAmount, int iLimitInstances)
		{
			// Preloading is switched on only for a positive amount. A limit of 0 leaves the pool
			// unbounded.
			return Create(prefab, prefab.name + "Pool", iPreloadAmount > 0, iPreloadAmount, iLimitInstances);
		}

		public static SpawnPool Create(GameObject prefab, int iPreloadAmount)
		{
			return Create(prefab, prefab.name + "Pool", iPreloadAmount > 0, iPreloadAmount, 0);
		}
		#endregion
	}
}
