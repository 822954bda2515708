/*
 * Spawns an object from a named spawn pool as a tree step, instead of instantiating a prefab. The
 * pool comes from the context or, failing that, from a lookup of DefaultPoolName through
 * PoolManager. If neither yields a pool, the step fails with the context validation message. The
 * location comes from the context or DefaultTargetSpawnLocation and may be absent. The spawned
 * object can be parented to the location and stored in the context before success is reported in
 * the same frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Solmevio.Spawnpool;

namespace Solmevio.CoroutineTrees.Nodes.Spawn
{
    public class SpawnPoolObjectNode : BaseCoroutineNode
    {
        [Tooltip("The name for the spawn pool that will be used to spawn the object.")]
        [Header("Spawn Pool Object Properties")]
        public string DefaultPoolName;

        [Tooltip("The default transform instance that will be spawned.")]
        public Transform DefaultTargetSpawnLocation;

        [Tooltip("If the spawned object should be a child object of the SpawnLocation transform.")]
        public bool UseLocationTransformAsParent;

        [Tooltip("The spawned object will be set in this variable in the context.")]
        public string SpawnedObjectContextKey = string.Empty;

        /// <summary>
        /// ExtractTransformFromContext reduces a Transform, a GameObject or another component to a
        /// Transform.
        /// </summary>
        private static readonly Type[] TARGET_SPAWN_LOCATION_TYPES = new Type[] { typeof(Transform), typeof(GameObject), typeof(Component) };
        private static readonly Type[] POOL_TO_SPAWN_FROM_TYPES = new Type[] { typeof(string), typeof(SpawnPool) };

        private const string TARGET_SPAWN_LOCATION_KEY = "SpawnPoolObject:TargetGameObjectSpawnLocation";
        private const string POOL_TO_SPAWN_FROM_KEY = "SpawnPoolObject:PoolToSpawnFrom";

        public override string[] InputContextVariables
        {
            get
            {
                return new string[] { TARGET_SPAWN_LOCATION_KEY, POOL_TO_SPAWN_FROM_KEY };
            }
        }

        public override string NodeDescription
        {
            get
            {
                return string.Format("Spawns a GameObject from the pool[{0}]. If no context variable is found will use the {1}.", POOL_TO_SPAWN_FROM_KEY, "m_sDefaultPoolName");
            }
        }

        public override string[] OutputContextVariables
        {
            get
            {
                if (string.IsNullOrEmpty(SpawnedObjectContextKey))
                {
                    return new string[] { };
                }

                return new string[] { SpawnedObjectContextKey };
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            string sTargetSpawnLocationValidationResult = ValidateInContext(pContext, TARGET_SPAWN_LOCATION_KEY, new List<Type>(TARGET_SPAWN_LOCATION_TYPES), false, false, false);
            Transform tSpawnTargetLocation = null;

            if (!string.IsNullOrEmpty(sTargetSpawnLocationValidationResult))
            {
                if(DefaultTargetSpawnLocation != null)
                {
                    tSpawnTargetLocation = DefaultTargetSpawnLocation;
                }
            }
            else
            {
                tSpawnTargetLocation = ExtractTransformFromContext(pContext, TARGET_SPAWN_LOCATION_KEY);
            }

            string sPoolToSpawnFromValidationResult = ValidateInContext(pContext, POOL_TO_SPAWN_FROM_KEY, new List<Type>(POOL_TO_SPAWN_FROM_TYPES), true, true, false);
            SpawnPool pPoolToSpawnFrom = null;

            if (!string.IsNullOrEmpty(sPoolToSpawnFromValidationResult))
            {
                // An empty DefaultPoolName skips the lookup and fails straight away.
                if(!string.IsNullOrEmpty(DefaultPoolName))
                {
                    pPoolToSpawnFrom = PoolManager.GetInstance().GetPool<SpawnPool>(DefaultPoolName);

                    // A name that PoolManager cannot resolve to a SpawnPool fails with the context
                    // validation message, not with a message about the default.
                    if(pPoolToSpawnFrom == null)
                    {
                        dNotifyFailure(sPoolToSpawnFromValidationResult);
                        yield break;
                    }
                }
                else
                {
                    dNotifyFailure(sPoolToSpawnFromValidationResult);
                    yield break;
                }
            }
            else
            {
                // The context path reads the value as a SpawnPool.
                pPoolToSpawnFrom = ExtractFromContext<SpawnPool>(pContext, POOL_TO_SPAWN_FROM_KEY, true, false);
            }

            GameObject pSpawnedGameObject = null;

            if(tSpawnTargetLocation != null)
            {
                // The location's world position and rotation are passed to the pool, and the third
                // argument is left null.
                pSpawnedGameObject = pPoolToSpawnFrom.Spawn(tSpawnTargetLocation.position, tSpawnTargetLocation.rotation, null);
            }
            else
            {
                // Without a location, null is passed for every argument and placement is left to
                // the pool.
                pSpawnedGameObject = pPoolToSpawnFrom.Spawn(null, null, null);
            }

            if(UseLocationTransformAsParent)
            {
                // Parenting keeps the world position. A null location here assigns a null parent,
                // leaving the object at the scene root.
                pSpawnedGameObject.transform.parent = tSpawnTargetLocation;
            }

            if(!string.IsNullOrEmpty(SpawnedObjectContextKey))
            {
                // The object is stored after parenting, so steps reading this key see it already
                // placed.
                InjectInContext(pContext, SpawnedObjectContextKey, pSpawnedGameObject);
            }

            dNotifySuccess("Successfully spawned the Pool Object with name: " +  pSpawnedGameObject.name);
            yield break;
        }
    }
}
