using UnityEngine;
using System.Collections.Generic;
using Solmevio.Spawnpool;

/// <summary>
/// Spawns prefabs through spawn pools, one pool per prefab made on first use and registered in the
/// PoolManager, and takes objects back: a pooled object returns to its pool, anything else is
/// destroyed. The pools are managed: a spawned object stays its user's, shown or hidden (the older
/// screens hide their new rows), until it is taken back.
/// </summary>
public static class Spawner
{
	private static readonly Dictionary<GameObject, SpawnPool> s_dPools = new Dictionary<GameObject, SpawnPool>();
	private static readonly Dictionary<GameObject, SpawnPool> s_dSpawned = new Dictionary<GameObject, SpawnPool>();

	/// <summary>
	/// Position and rotation are in world space; the object is placed under pParent.
	/// </summary>
	public static GameObject Spawn(GameObject pPrefab, Vector3 vPosition, Quaternion qRotation, Transform pParent)
	{
		SpawnPool pPool = GetPool(pPrefab);
		GameObject pInstance = pPool.Spawn(null, null, pParent);
		if (pInstance == null)
		{
			return null;
		}
		Transform pTransform = pInstance.transform;
		pTransform.position = vPosition;
		pTransform.rotation = qRotation;
		s_dSpawned[pInstance] = pPool;
		return pInstance;
	}

	public static void Destroy(GameObject pObject)
	{
		if (pObject == null)
		{
			return;
		}
		SpawnPool pPool;
		if (s_dSpawned.TryGetValue(pObject, out pPool) && pPool != null)
		{
			s_dSpawned.Remove(pObject);
			pPool.Despawn(pObject, true);
			return;
		}
		s_dSpawned.Remove(pObject);
		Object.Destroy(pObject);
	}

	/// <summary>
	/// A pool gone with its scene is made again. The pool takes the prefab's name, or a unique one
	/// when another prefab of that name already has a pool.
	/// </summary>
	private static SpawnPool GetPool(GameObject pPrefab)
	{
		SpawnPool pPool;
		if (s_dPools.TryGetValue(pPrefab, out pPool) && pPool != null)
		{
			return pPool;
		}
		string sName = pPrefab.name + "Pool";
		if (PoolManager.Pools.Contains(sName))
		{
			sName += "_" + pPrefab.GetInstanceID();
		}
		pPool = SpawnPool.Create<ManagedSpawnPool>(pPrefab, sName, false, 0);
		s_dPools[pPrefab] = pPool;
		return pPool;
	}
}
