/*
 * Decides what a spawner places and where. Initialize builds one pool per prefab, and Spawn takes
 * a random pooled object and places it inside the start-to-end area box. When there is a previous
 * spawn, the new object's left edge is lined up with the running spawn point, which then moves
 * past its right edge plus a random gap. Objects can optionally follow the nearest platform's
 * height, and IsFloorType limits the rule to its listed floors.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Solmevio.Utils.Extensions;
using Solmevio.Spawnpool;

public class SpawnRule : MonoBehaviour
{
	public Platform.Floor[]	FloorType;
	public GameObject[]		ObjectPrefab;
	public Transform		StartSpawnArea;
	public Transform		EndSpawnArea;
	public bool				FollowPlatformYPosition;

	public Vector2			SpawnRandomRangeX = Vector2.zero;

	public Vector3			AvarageBoundSize { get { return m_vAvarageBoundSize; } set{ m_vAvarageBoundSize = value; } }

	protected SpawnPool[]	SpawnPoolList;
	protected Single		m_fPosYDifference;

	protected Vector3		m_vAvarageBoundSize		= Vector3.zero;
	protected Vector3		m_vFollowPlatformOffset = Vector3.zero;

	private	  Int32			m_iIndex;
	private	  LevelObjectSpawner	m_Owner;

	public void Reset()
	{
		// The area markers are only picked up when the object has exactly two children: first the
		// start, then the end.
		if(transform.childCount == 2)
		{
			this.StartSpawnArea = transform.GetChild (0);
			this.EndSpawnArea = transform.GetChild (1);
		}
		
		this.m_iIndex = 0;
	}
	
	public Boolean IsFloorType(Platform.Floor eFloor)
	{
		for (Int32 i = 0; i < this.FloorType.Length; i++)
		{
			if (this.FloorType[i] == eFloor) return true;
		}

		return false;
	}
	
	public virtual void Initialize(GameObject pRoot, LevelObjectSpawner pOwner)
	{
		// The pool-list guard makes this a one-time setup, so a later Reset or owner does not
		// rebuild the pools. Each non-null prefab gets a pool sized by the owner's MaxQueueAmount.
		if (SpawnPoolList != null) return;
		m_Owner = pOwner;
		List<SpawnPool> poolList = new List<SpawnPool>();
		string sName = name;
		foreach (GameObject spawnable in ObjectPrefab)
		{
			if (spawnable == null) continue;

			SpawnPool pool = SpawnPool.Create(spawnable, sName + "Pool_" + spawnable.name, true, pOwner.MaxQueueAmount);
			pool.transform.SetParent(pRoot.transform);
			poolList.Add(pool);
		}

		SpawnPoolList = poolList.ToArray();
		this.EndSpawnArea.gameObject.SetActive(false);
		this.StartSpawnArea.gameObject.SetActive(false);

		if (FollowPlatformYPosition)
		{
			// Records the start area's offset from the first queued platform and the vertical span
			// of the area, for use when spawns follow the platform height.
			m_vFollowPlatformOffset = StartSpawnArea.position - PlatformManager.PlatformQueue.First.Value.transform.position;
			m_fPosYDifference = EndSpawnArea.position.y - StartSpawnArea.position.y;
		}
	}

	public virtual Boolean CanSpawn(Vector3 vPosition)
	{
		return true;
	}

	public virtual ObjectSpawnItem Spawn(ObjectSpawnItem pLastSpawn, ref Vector3 vLastSpawnPoint)
	{
		if (this.SpawnPoolList == null)				{ Debug.LogWarning("Spawn Rules not initialized!"); return null; }
		if (this.SpawnPoolList.Length <= 0)			{ Debug.LogWarning("Spawn Rules is empty!"); return null; }

		Vector3 vDistance	= this.EndSpawnArea.position - this.StartSpawnArea.position;

		// Each spawn picks a pool at random, so prefabs appear with equal odds per pool.
		ObjectSpawnItem item = this.SpawnPoolList.GetRandomElement<SpawnPool>().Spawn<ObjectSpawnItem>(Vector3.zero);
	
		item.Index = this.m_iIndex++;

		// calculate the points of the spawn
		item.RecalculateBounds(); // evita criar posiction errada por conta do sprite estar distorcido
		Vector3 point       = new Vector3(UnityEngine.Random.Range(0.0f, vDistance.x) + this.StartSpawnArea.position.x,
										  UnityEngine.Random.Range(0.0f, vDistance.y) + this.StartSpawnArea.position.y,
										  UnityEngine.Random.Range(0.0f, vDistance.z) + this.StartSpawnArea.position.z);
		
		// update the point if we have previous spawn position
		Single calculatedOffset = 0.0f;
		if (pLastSpawn)
		{
			Bounds boundsLast = pLastSpawn.CachedBounds;
			Bounds boundsThis = item.CachedBounds;
			
			// This is the distance from the pivot to the left bound edge. For example, a pivot at
			// 5 with min.x 3 gives 2, so with a spawn point of 10 the pivot lands at 12 and the
			// left edge at 10.
			calculatedOffset =  Mathf.Abs(item.CachedTransform.position.x - boundsThis.min.x);

			if (AvarageBoundSize == Vector3.zero)
			{
				// The average size is taken once, from the first pair of spawns, and then kept.
				AvarageBoundSize = ((boundsLast.max - boundsLast.min) + (boundsThis.max - boundsThis.min)) / 2.0f;
			}
		}

		// The random X inside the area is discarded. Without a previous spawn, the pivot sits
		// exactly on the spawn point.
		point.x = vLastSpawnPoint.x + calculatedOffset;

		if (FollowPlatformYPosition)
		{
			 point.y = this.GetPositionFollowingPlatform(point);
		}

		item.CachedTransform.position = point;
		item.RecalculateBounds();
		
		// Update netx position
		Vector3 vNextSpawnPoint = point;
		// Bounds are recomputed after moving, so the next point is the right edge plus a gap. For
		// example, max.x 14 with a range of (1, 3) gives 15 to 17.
		vNextSpawnPoint.x = item.CachedBounds.max.x + UnityEngine.Random.Range(SpawnRandomRangeX.x, SpawnRandomRangeX.y);
		vLastSpawnPoint   =  vNextSpawnPoint;
		return item;
	}

	protected float GetPositionFollowingPlatform (Vector3 vPosition)
	{


		// The Y is the nearest platform's height, plus the recorded offset, plus a random part of
		// the area's vertical span.
		Vector3 vClosestPlatform = PlatformManager.GetNearestPlatform (vPosition).cachedTransform.position;
		float relativeYPos = UnityEngine.Random.Range(0.0f, m_fPosYDifference);
		return vClosestPlatform.y + m_vFollowPlatformOffset.y + relativeYPos;
	}

	public virtual void Despawn(GameObject pGo)
	{
		if (pGo == null) return;

		// Finds the owning pool from the object's parents.
		SpawnPool pSpawnPool= pGo.GetComponentInParent<SpawnPool>();
		pSpawnPool.Despawn(pGo);
	}

	public virtual void DespawnAll()
	{
		if (this.SpawnPoolList == null) return;

		foreach (SpawnPool pool in this.SpawnPoolList)
		{
			pool.DespawnAll();
		}
	}
}
