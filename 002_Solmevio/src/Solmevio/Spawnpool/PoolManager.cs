using UnityEngine;

using System.Collections.Generic;
using Solmevio.Utils.Extensions;

namespace Solmevio.Spawnpool 
{
	public class PoolManager
	{
		/// <summary>
		/// Typed null, so GetPool can return default for a reference-type T through a cast.
		/// </summary>
		private static IPool NULL_POOL = null;

        public enum ACTION_FLAG
        {
            None = 0,
            /// <summary>
            /// Bit flags, so a pool can carry both skip flags at once.
            /// </summary>
            SkipClear = 1 << 0,
            SkipClearExcess = 1 << 1
        }

		//////
		// Static Properties
		//////
		private static PoolManager m_Instance = new PoolManager();

		public static PoolManager GetInstance()
		{
			return m_Instance;
		}

		public static PoolManager Pools
		{
			get
			{
				return m_Instance;
			}
		}

        /// <summary>
        /// Clears every pool registered in the manager.
        /// </summary>
        /// <param name="keepSpawned">
        /// Whether or not to keep the spawned instances or despawn them.
        /// </param>
        public static void ClearPools(bool keepSpawned = true)
        {
	        if (m_Instance != null)
	        {
		        foreach( IPool loopPool in m_Instance.m_pools.Values )
		        {
			        loopPool.Clear( keepSpawned );
		        }
	        }
        }

        public IPool this[string sPoolName]
        {
            get
            {
                return GetPool<IPool>(sPoolName);
            }
        }
		//////
		// Private Member Variables
		//////
		protected Dictionary<string, IPool> m_pools = new Dictionary<string, IPool>();


		/// <summary>
		/// Retrieves a pool by name. Returns null if no pool of that name
		/// and type exists.
		/// </summary>
		/// <param name="sPoolName">
		/// The name of the pool to retrieve.
		/// </param>
		public T GetPool<T>(string sPoolName) where T : IPool
		{
            IPool pool = null;

            if( this.TryGetValue(sPoolName, out pool) && (pool is T))
            {
                return (T)pool;
            }

            // A name that is missing and a pool of the wrong type both give null.
            return (T)NULL_POOL;
		}

		/// <param name="sPoolName"> The name of the pool. </param>
		/// <param name="pool"> The pool if it exists, otherwise null. </param>
		public bool TryGetValue(string sPoolName, out IPool pool)
		{
			return this.m_pools.TryGetValue(sPoolName, out pool);
		}


		public bool TryGetValue<T>(string sPoolName, out T pool) where T : IPool
		{
			pool = GetPool<T>(sPoolName);
			// Null here means the name is missing or the pool is not of type T.
			return pool != null;
		}

        public bool Contains(string sPoolName)
        {
            return m_pools.ContainsKey( sPoolName );
        }

		/// <summary>
		/// Adds a pool to the pools list. Pools are registered by their name
		/// and any number of pools can be created or deleted at run time. 
		/// </summary>
		/// <returns>
		/// bool true upon successfully adding the pool.
		/// </returns>
		internal bool Add(IPool pool)
		{
            if (pool == null)
            {
                return false;
            }

            IPool current = null;
            string sName  = pool.GetName();
            // A name that is present but mapped to null can be taken over. A non-null pool with
            // the same name makes Add fail.
            bool bContains = TryGetValue(sName, out current);

            // fail for same name
            if (!bContains)
            {
                m_pools[sName] = pool;
                return true;
            }
            // Already existed, update component instance
            else if (current == null)
            {
                m_pools[sName] = pool;
                return true;
            }

            return false;
		}

		/// <summary>
		/// Removes a pool from the pools list.
		/// </summary>
		/// <returns>
		/// bool success true removing the pool.
		/// </returns>
		internal bool Remove(IPool pool)
		{
			// Searches the values by pool, but removes by the pool's current name. If the name
			// changed after registration, a different entry may be removed, or none.
			if (m_pools.ContainsValue(pool))
			{
				return m_pools.Remove(pool.GetName());
			}
			return false;
		}

		// Clears every pool, except those flagged to skip clearing once.
		public void Clear()
		{
			foreach( IPool loopPool in m_pools.Values )
            {
                // The skip flag is used once: it is cleared here, so the next Clear includes this
                // pool again.
                if (loopPool.ActionFlag.Has(ACTION_FLAG.SkipClear))
                {
                    loopPool.ActionFlag = loopPool.ActionFlag.Remove(ACTION_FLAG.SkipClear);
                    continue;
                }

				// Always keeps spawned instances, unlike the static ClearPools, which takes a
				// parameter for this.
				loopPool.Clear( true );
			}
		}

        /// <summary>
        /// Clears out any excess inactive and unmanaged instances in each pool
        /// managed by the Pool Manager. Only does internal pools (such as for a
        /// SpawnPool), so unloaded prefab references are left intact.
        /// </summary>
        public void ClearExcess()
        {
            foreach (IPool loopPool in m_pools.Values)
            {
                if (loopPool.ActionFlag.Has(ACTION_FLAG.SkipClearExcess))
                {
                    // Same one-time rule as Clear, but for the SkipClearExcess flag.
                    loopPool.ActionFlag = loopPool.ActionFlag.Remove(ACTION_FLAG.SkipClearExcess);
                    continue;
                }

                loopPool.ClearExcess(true);
            }
        }

        /// <summary>
        /// Clears all inactive pool instances in each pool managed by the Pool
        /// Manager, tracked and untracked. Skips over the pools passed in to
        /// the method, leaving any inactive instances intact.
        /// </summary>
        /// <param name="vPools">
        /// An optional list of pools to skip clearing.
        /// </param>
        public void ClearExcept(params IPool[] vPools)
        {
            // Flags are set before clearing. Pools passed here that are not registered keep their
            // flag until some later Clear.
            AddActionFlag(PoolManager.ACTION_FLAG.SkipClear, vPools);
            Clear();
        }

        /// <summary>
        /// Clears excess instances in each pool managed by the Pool
        /// Manager. Skips over the pools passed in to the method.
        /// </summary>
        /// <param name="vPools">
        /// An optional list of pools to skip clearing.
        /// </param>
        public void ClearExcessExcept(params IPool[] vPools)
        {
            AddActionFlag(PoolManager.ACTION_FLAG.SkipClearExcess, vPools);
            ClearExcess();
        }

        /// <summary>
        /// Adds an action flag to the pools being referenced.
        /// </summary>
        /// <param name="flag">
        /// The flag to add to each of the pools.
        /// </param>
        /// <param name="vPools">
        /// The pools list to add the flag to.
        /// </param>
        public void AddActionFlag(PoolManager.ACTION_FLAG flag, params IPool[] vPools)
        {
            if( vPools != null )
            {
                foreach (IPool loopPool in vPools)
                {
                    if (loopPool != null)
                    {
                        loopPool.ActionFlag = loopPool.ActionFlag.Add(flag);
                    }
                }
            }
        }

		public bool HasPoolWithName( string sName )
		{
			return m_pools.ContainsKey( sName );
		}
	}
}
