/*
 * Pooled instances of one prefab. Spawn takes an optional position, rotation and parent. Despawn
 * returns an instance at once, after a delay, or while resetting its parent. Clear, Reset and
 * ClearExcess each take a flag to keep spawned instances, and Count and AvailableCount report the
 * pool's sizes.
 */
using System;
using UnityEngine;
namespace Solmevio.Spawnpool
{
	public interface IPool
	{
		PoolManager.ACTION_FLAG ActionFlag
		{
			get;
			set;
		}
		string GetName();
		GameObject GetPrefab();
		int AvailableCount
		{
			get;
		}
		int Count
		{
			get;
		}
		GameObject Spawn(Nullable<Vector3> vInitPos = null, Nullable<Quaternion> qRotation = null, Transform pParent = null);
		void Despawn(GameObject instance, float fDelay);
		void Despawn(GameObject instance);
		void Despawn(GameObject instance, bool resetParent);
		void Clear(bool bMaintainSpawned);
		void Reset(bool bMaintainSpawned);
		void ClearExcess(bool bMaintainSpawned);
	}
}
