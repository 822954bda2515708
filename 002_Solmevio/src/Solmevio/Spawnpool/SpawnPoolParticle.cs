/*
 * Pools particle prefabs that switch themselves off after each spawn, using the duration of the
 * prefab's first child ParticleSystem read at preload; the duration stays 0 until InitPreload
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Spawnpool
{
	public class SpawnPoolParticle : SpawnPool
	{
		private float DespawnTime;

		#region Object Pool
		protected override void InitPreload()
		{
			base.InitPreload();
			ParticleSystem pPar = GetPrefab().GetComponentInChildren<ParticleSystem>();
			if(pPar != null)
			{
				DespawnTime = pPar.duration;
			}
		}

		public override GameObject Spawn(Vector3? vInitPos = null, Quaternion? qRotation = null, Transform pParent = null)
		{
			GameObject pGo = base.Spawn(vInitPos, qRotation, pParent);
			if (pGo != null)
			{
				StartCoroutine(DespawnParticle(pGo, DespawnTime));
			}

			return pGo;
		}

		IEnumerator DespawnParticle(GameObject pGo, float fTime)
		{
			yield return null;
			// With a 2-second duration, the instance goes inactive one frame plus 2 seconds after
			// spawning.
			yield return new WaitForSeconds(fTime);
			// Deactivating directly, rather than calling Despawn, makes the instance available
			// again without firing the IPoolObject despawn callback.
			pGo.SetActive(false);
		}
		#endregion
	}
}
