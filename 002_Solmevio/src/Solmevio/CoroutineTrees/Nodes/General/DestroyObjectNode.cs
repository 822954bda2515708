/*
 * Destroys a UnityEngine.Object taken from the tree context and reports its name. ExecuteStep
 * validates and extracts the object, can swap a Component for the GameObject it sits on, records
 * the name, then calls Destroy or DestroyImmediate. There is no yield return, so the whole run
 * happens in one step, notification included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.General
{
    public class DestroyObjectNode : BaseCoroutineNode
    {
        #region ContextVariableKeys
        protected const string OBJECT_TO_DESTROY_KEY = "DestroyObject:ObjectToDestroy";
		#endregion

		#region AcceptedTypes
        protected static readonly Type[] OBJECT_TO_DESTROY_TYPES = new Type[] { typeof(UnityEngine.Object) };
		#endregion

        #region SerializedVariables
        /// <summary>
        /// When set, a Component target is replaced by its GameObject, so the whole object is
        /// removed rather than just that component. Other object types are unaffected.
        /// </summary>
        [SerializeField]
        protected bool          PrioritizeGameObject;
        /// <summary>
        /// Selects DestroyImmediate over Destroy. Destroy delays the actual removal until the end
        /// of the current frame.
        /// </summary>
        [SerializeField]
        protected bool          ShouldDestroyImmediate;
		#endregion

		#region InputOutputDefinitions
		//inputs
		public override string[] InputContextVariables
		{
			get
			{
				return new string[] {
					OBJECT_TO_DESTROY_KEY
				};
			}
		}

		/// <summary>
        /// Description of this node to be displayed in the editor.
        /// </summary>
        public override string NodeDescription
        {
            get
            {
                return "This node destroys an object with the selected destroy method (Destroy/DestroyImmediate)." 
                            + " If the PrioritizeGameObject flag is on, will destroy the gameobject that the given component is attached to.";
            }
        }

		//outputs
		public override string[] OutputContextVariables
		{
			get
			{
				return new string[] { };
			}
		}
		#endregion

		#region CoroutineTreeNode Protected

		protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
		{
            UnityEngine.Object pObjectToDestroy = null;
            string sObjectToDestroyValidationResult = ValidateInContext(pContext, OBJECT_TO_DESTROY_KEY, new List<Type>(OBJECT_TO_DESTROY_TYPES), true, true, true);

            if (string.IsNullOrEmpty(sObjectToDestroyValidationResult))
            {
                pObjectToDestroy = ExtractFromContext<UnityEngine.Object>(pContext, OBJECT_TO_DESTROY_KEY, true, true);
            }
            else
            {
                dNotifyFailure(sObjectToDestroyValidationResult);
                yield break;
            }

            // The swap happens after extraction, so the name read below belongs to the object that
            // is actually destroyed.
            if (pObjectToDestroy is Component && PrioritizeGameObject )
            {
                pObjectToDestroy = ((Component)pObjectToDestroy).gameObject;
            }

            // The name is read first because the object can no longer be used after
            // DestroyImmediate.
            string sObjectToDestroyName = pObjectToDestroy.name;

            if (ShouldDestroyImmediate)
            {
                DestroyImmediate(pObjectToDestroy);
            }
            else
            {
                Destroy(pObjectToDestroy);
            }
            
			dNotifySuccess(string.Format("Successfully destroyed object {0}", sObjectToDestroyName));
		}
        #endregion
    }
}
