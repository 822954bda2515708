/*
 * Extends SpawnPool with a per-instance record, keyed by GetInstanceID, of whether the instance is
 * spawned and how many despawns it has completed. InitSpawn and CompleteDespawn update that record
 * after the base work. DespawnAfter compares the count before and after its delay, so a timer
 * started for an earlier spawn does not despawn a reused instance.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

namespace Solmevio.Spawnpool
{
	[AddComponentMenu("Clb/Pool Manager/Managed Spawn Pool")]
	public class ManagedSpawnPool : SpawnPool
	{
		protected class InstanceData
		{
			public bool m_bIsSpawned;
			public int m_iSpawnCount;

			/// <summary>
			/// A count of -1 marks a record made before any despawn; the first CompleteDespawn
			/// brings it to 0.
			/// </summary>
			public InstanceData() : this(false, -1)
			{

			}

			public InstanceData(bool bIsSpawned, int iSpawnCount)
			{
				m_bIsSpawned = bIsSpawned;
				m_iSpawnCount = iSpawnCount;
			}
		}

		protected Dictionary<int, InstanceData> m_lAvailable = new Dictionary<int, InstanceData>();

		public override bool IsInstanceAvailable(GameObject instance)
		{
			InstanceData data;

			if (NotNullInstance(instance) && m_lAvailable.TryGetValue(instance.GetInstanceID(), out data))
			{
				return (data.m_bIsSpawned == false);
			}

			// Instances with no record, that is, never spawned through this pool, count as
			// unavailable.
			return false;
		}

		protected override void InitSpawn(GameObject instance)
		{
			base.InitSpawn(instance);

			InstanceData data = GetInstanceData(instance.GetInstanceID());
			data.m_bIsSpawned = true;
		}

		protected override void CompleteDespawn(GameObject instance)
		{
			base.CompleteDespawn(instance);

			InstanceData data = GetInstanceData(instance.GetInstanceID());
			data.m_bIsSpawned = false;
			data.m_iSpawnCount++;
		}

		protected override IEnumerator DespawnAfter(GameObject instance, float fDelay, bool bResetParent)
		{
			InstanceData data;
			// An instance without a record yet is not despawned by this timer at all.
			if (m_lAvailable.TryGetValue(instance.GetInstanceID(), out data))
			{
				int iStartingSpawnCount = data.m_iSpawnCount;
				yield return new WaitForSeconds(fDelay);

				// For example, if the count is 2 when the timer starts and the instance is
				// despawned during the wait, the count becomes 3 and this despawn is skipped.
				if (iStartingSpawnCount == data.m_iSpawnCount)
				{
					Despawn(instance, bResetParent);
				}
			}
		}

		protected InstanceData GetInstanceData(int iInstanceID)
		{
			InstanceData data;
			if (!m_lAvailable.TryGetValue(iInstanceID, out data))
			{
				data = new InstanceData();
				m_lAvailable.Add(iInstanceID, data);
			}

			return data;
		}
	}
}
