/*
 * Generic base for tree steps that instantiate a prefab's GameObject through one of its components
 * of type T, then place it, optionally parent and offset it, and hand it to a subclass for more
 * work. The spawn location comes from the context as a Transform, GameObject or Vector3, or from
 * DefaultTargetSpawnLocation. A Vector3 becomes a temporary GameObject named _Pointer_, which is
 * destroyed once spawning is done. The prefab comes from the context or from
 * DefaultComponentToSpawn, and having neither fails the step. The spawned component can be stored
 * in the context before ProcessCreatedComponent runs, and success is reported only after that
 * coroutine finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.Spawn
{
    public abstract class SpawnComponentNode<T> : BaseCoroutineNode where T : Component
    {
        [Header("Spawn Component Node")]
        [Tooltip("Reference to a prefab containing a default component to spawn.")]
        public T DefaultComponentToSpawn;
        [Tooltip("Used to spawn the component at if no location is in the Context.")]
        public Transform DefaultTargetSpawnLocation;

        /// <summary>
        /// Added after spawning and parenting. The offset step in ExecuteStep shows how OffsetLocal
        /// changes its meaning.
        /// </summary>
        [Tooltip("Used to offset the component that is being spawned.")]
        public Vector3 SpawnOffset = Vector3.zero;

        [Tooltip("Check to make the offset be applied locally.")]
        public bool OffsetLocal = true;

        [Tooltip("If the spawned object should be a child object of the SpawnLocation transform.")]
        public bool UseLocationTransformAsParent;
        /// <summary>
        /// An empty key means the spawned component is not stored and OutputContextVariables lists
        /// nothing.
        /// </summary>
        [Tooltip("The spawned Component will be stored at this key in the Tree.")]
        public string SpawnedComponentContextKey = string.Empty;

        private const string COMPONENT_TO_SPAWN_KEY = "SpawnComponent:ComponentToSpawn";
        private const string TARGET_COMPONENT_SPAWN_LOCATION_KEY = "SpawnComponent:ComponentSpawnLocation";

        private static readonly Type[] COMPONENT_TO_SPAWN_TYPES = new Type[] { typeof(Component), typeof(GameObject)};
        private static readonly Type[] TARGET_COMPONENT_SPAWN_LOCATION_TYPES = new Type[] { typeof(Transform), typeof(GameObject), typeof(Vector3) };

        public override string[] InputContextVariables
        {
            get
            {
                return new string[] { COMPONENT_TO_SPAWN_KEY, TARGET_COMPONENT_SPAWN_LOCATION_KEY };
            }
        }

        public override string[] OutputContextVariables
        {
            get
            {
                if(string.IsNullOrEmpty(SpawnedComponentContextKey))
                {
                    return new string[0];
                }

                return new string[] { SpawnedComponentContextKey };
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            string sTargetSpawnLocationValidationResult = ValidateInContext(pContext, TARGET_COMPONENT_SPAWN_LOCATION_KEY, new List<Type>(TARGET_COMPONENT_SPAWN_LOCATION_TYPES), true, false, false);
            Transform tSpawnTargetLocation = null;

            // A missing location is not a failure. With no default either, tSpawnTargetLocation
            // stays null and the object spawns with the prefab's own position and rotation.
            if (!string.IsNullOrEmpty(sTargetSpawnLocationValidationResult))
            {
                if (DefaultTargetSpawnLocation != null)
                {
                    tSpawnTargetLocation = DefaultTargetSpawnLocation;
                }
            }
            else
            {
                if(pContext.ValueIsOfType<Component>(TARGET_COMPONENT_SPAWN_LOCATION_KEY, true) || pContext.ValueIsOfType<GameObject>(TARGET_COMPONENT_SPAWN_LOCATION_KEY, true))
                {
                    tSpawnTargetLocation = ExtractTransformFromContext(pContext, TARGET_COMPONENT_SPAWN_LOCATION_KEY);
                }

                // A world position has no transform to read, so a temporary _Pointer_ GameObject
                // is made at that position. It is recognised by name later, both to skip parenting
                // and to destroy it.
                if(pContext.ValueIsOfType<Vector3>(TARGET_COMPONENT_SPAWN_LOCATION_KEY, false))
                {
                    tSpawnTargetLocation = new GameObject("_Pointer_").transform;
                    tSpawnTargetLocation.position = ExtractFromContext<Vector3>(pContext, TARGET_COMPONENT_SPAWN_LOCATION_KEY, false, false);
                }
            }

            string sComponentToSpawnValidationResult = ValidateInContext(pContext, COMPONENT_TO_SPAWN_KEY, new List<Type>(COMPONENT_TO_SPAWN_TYPES), true, false, false);
            T pComponentToSpawn = null;

            // Unlike the location, the component to spawn must come from somewhere. The context
            // validation message becomes the failure reason when there is no default.
            if (!string.IsNullOrEmpty(sComponentToSpawnValidationResult))
            {
                if(DefaultComponentToSpawn != null)
                {
                    pComponentToSpawn = DefaultComponentToSpawn;
                }
                else
                {
                    dNotifyFailure(sComponentToSpawnValidationResult);
                    yield break;
                }
            }
            else
            {
                pComponentToSpawn = ExtractFromContext<T>(pContext, COMPONENT_TO_SPAWN_KEY, false, false);
            }

            GameObject pSpawnedGameObject = null;

            if(tSpawnTargetLocation != null)
            {
                pSpawnedGameObject = GameObject.Instantiate(pComponentToSpawn.gameObject, tSpawnTargetLocation.position, tSpawnTargetLocation.rotation) as GameObject;
            }
            else
            {
                pSpawnedGameObject = (GameObject) GameObject.Instantiate(pComponentToSpawn.gameObject);
            }

			if (!string.IsNullOrEmpty(SpawnedComponentContextKey))
			{
				// The component is injected before parenting and offsetting. Because it is a
				// reference, those later changes still show through the stored value.
				InjectInContext(pContext, SpawnedComponentContextKey, pSpawnedGameObject.GetComponent<T>());
			}
			
			if(UseLocationTransformAsParent)
			{
                // The temporary pointer is never used as a parent because it is destroyed a few
                // lines below. The check goes by name, so any location transform named _Pointer_
                // is treated the same way.
                if (tSpawnTargetLocation != null && tSpawnTargetLocation.name != "_Pointer_")
                {
                    pSpawnedGameObject.transform.parent = tSpawnTargetLocation;
                }
			}

            // The offset runs after parenting so that, when parented, localPosition is relative to
            // the location. A location at (5,0,0) with offset (0,1,0) then ends at local (0,1,0),
            // one unit up in the location's rotated and scaled space. An unparented object sits at
            // the scene root, where local and world position match, so both branches give (5,1,0).
            if(OffsetLocal)
            {
                pSpawnedGameObject.transform.localPosition += SpawnOffset;
            }
            else
            {
                pSpawnedGameObject.transform.position += SpawnOffset;
            }

            // The name is read now because ProcessCreatedComponent may destroy the spawned object,
            // as the particle subclass does when asked to.
            string sSpawnedGOName = pSpawnedGameObject.name;

            if(tSpawnTargetLocation != null && tSpawnTargetLocation.name == "_Pointer_")
            {
                // DestroyImmediate removes the pointer within this frame, before the step yields
                // to the subclass coroutine.
                GameObject.DestroyImmediate(tSpawnTargetLocation.gameObject);
            }

            // The subclass coroutine is started on this node and awaited, so success is reported
            // only after it completes.
            yield return StartCoroutine(ProcessCreatedComponent(pSpawnedGameObject.GetComponent<T>()));

            dNotifySuccess(string.Format("Successfully spawned the Component of Type {0} with name: {1}. ", typeof(T).Name, sSpawnedGOName));

			yield break;
        }

        /// <summary>
        /// Called once per spawn with the T found on the new instance. The step continues only
        /// after the subclass has finished working on it.
        /// </summary>
        protected abstract IEnumerator ProcessCreatedComponent(T pComponent);
    }
}
