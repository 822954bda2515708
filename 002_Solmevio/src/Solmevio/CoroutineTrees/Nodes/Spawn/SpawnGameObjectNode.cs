/*
 * Instantiates a GameObject prefab as a tree step, placing it at a location taken from the context
 * or from DefaultTargetSpawnLocation. The prefab is read from the context first and from
 * DefaultGameObjectToSpawn second; with neither, the step fails with the context validation
 * message. The new object can be parented to the location and stored in the context under
 * SpawnedGOContextKey before success is reported. Nothing is awaited, so the step finishes in the
 * frame it starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Solmevio.CoroutineTrees.Nodes.Spawn
{
    public class SpawnGameObjectNode : BaseCoroutineNode
    {
        [Tooltip("The prefab instance that will be spawned.")]
        [Header("Spawn Game Object Properties")]
        public GameObject DefaultGameObjectToSpawn;

        [Tooltip("The default transform instance that will be spawned.")]
        public Transform DefaultTargetSpawnLocation;

        [Tooltip("If the spawned object should be a child object of the SpawnLocation transform.")]
        public bool UseLocationTransformAsParent;

        /// <summary>
        /// An empty key turns off storing and leaves OutputContextVariables empty.
        /// </summary>
        [Tooltip("The spawned object will be set in this variable in the context.")]
        public string SpawnedGOContextKey = string.Empty;

        private static readonly Type[] TARGET_SPAWN_LOCATION_TYPES = new Type[] { typeof(Transform), typeof(GameObject) };
        private static readonly Type[] GAME_OBJECT_TO_SPAWN_TYPES = new Type[] { typeof(GameObject) };

        private const string TARGET_SPAWN_LOCATION_KEY = "SpawnGameObject:TargetGameObjectSpawnLocation";
        private const string GAME_OBJECT_TO_SPAWN_KEY = "SpawnGameObject:GameObjectToSpawn";

        public override string[] InputContextVariables
        {
            get
            {
                return new string[] { GAME_OBJECT_TO_SPAWN_KEY, TARGET_SPAWN_LOCATION_KEY };
            }
        }

        public override string[] OutputContextVariables
        {
            get
            {
                if (string.IsNullOrEmpty(SpawnedGOContextKey))
                {
                    return new string[] { };
                }

                return new string[] { SpawnedGOContextKey };
            }
        }

        public override string NodeDescription
        {
            get
            {
                return string.Format("This Node can spawn a game object from an object in the Context or a default given prefab. It will first check the context for an {0}; if it does not find one, it will attempt to use the default. It will fail if no Default was provided and the Context had no {0}.", GAME_OBJECT_TO_SPAWN_KEY);
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            string sTargetSpawnLocationValidationResult = ValidateInContext(pContext, TARGET_SPAWN_LOCATION_KEY, new List<Type>(TARGET_SPAWN_LOCATION_TYPES), false, false, false);
            Transform tSpawnTargetLocation = null;

            // With no valid context location and no default, the location stays null, which is
            // allowed. The object then spawns at the prefab's own position and rotation.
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

            string sObjectToSpawnValidationResult = ValidateInContext(pContext, GAME_OBJECT_TO_SPAWN_KEY, new List<Type>(GAME_OBJECT_TO_SPAWN_TYPES), false, false, false);
            GameObject pObjectToSpawn = null;

            if (!string.IsNullOrEmpty(sObjectToSpawnValidationResult))
            {
                if(DefaultGameObjectToSpawn != null)
                {
                    pObjectToSpawn = DefaultGameObjectToSpawn;
                }
                else
                {
                    // The validation message from the context lookup is reported as the failure
                    // reason.
                    dNotifyFailure(sObjectToSpawnValidationResult);
                    yield break;
                }
            }
            else
            {
                pObjectToSpawn = ExtractGOFromContext(pContext, GAME_OBJECT_TO_SPAWN_KEY);
            }

            GameObject pSpawnedGameObject = null;

            if(tSpawnTargetLocation != null)
            {
                // The object gets the location's world position and rotation but no parent;
                // parenting is a separate step below.
                pSpawnedGameObject = GameObject.Instantiate(pObjectToSpawn, tSpawnTargetLocation.position, tSpawnTargetLocation.rotation) as GameObject;
            }
            else
            {
                pSpawnedGameObject = (GameObject) GameObject.Instantiate(pObjectToSpawn);
            }

            if(UseLocationTransformAsParent)
            {
                // Setting the parent keeps the world position reached above. With no resolved
                // location, this assigns null and leaves the object at the scene root.
                pSpawnedGameObject.transform.parent = tSpawnTargetLocation;
            }

            if(!string.IsNullOrEmpty(SpawnedGOContextKey))
            {
                // The object is stored after parenting, so later steps that read this key find it
                // already placed.
                InjectInContext(pContext, SpawnedGOContextKey, pSpawnedGameObject);
            }

            dNotifySuccess("Successfully spawned the GO with name: " +  pSpawnedGameObject.name);
            yield break;
        }
    }
}
