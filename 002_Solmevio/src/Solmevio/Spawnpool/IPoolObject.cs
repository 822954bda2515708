/*
 * Pooled object that knows its owning pool and receives spawn, despawn and delayed-despawn calls.
 */
using Solmevio.Spawnpool;
namespace Solmevio.Spawnpool
{
	public interface IPoolObject
	{
		IPool PoolOwner
		{
			get;
			set;
		}
		void OnSpawn();
		void OnDespawn();
		void OnDespawnIn(float fTime);
	}
}
