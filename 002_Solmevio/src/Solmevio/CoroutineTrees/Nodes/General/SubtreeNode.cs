using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.General
{
    /// <summary>
    /// This Node can be used to run another CoroutineTree prefab in the middle of a tree. 
    /// Basically, it will create an instance of the given prefab and execute it after setting itself as the parent.
    /// </summary>
    public class SubtreeNode : BaseCoroutineNode 
    {
        #region SerializedVariables
        [Header("Subtree"), Tooltip("Reference a CoroutineTree prefab.")]
		public CoroutineTree SubTreePrefab;
        #endregion

        #region Privates
        private CoroutineTree   m_pRunningSubTreeReference;
        private bool            m_bIsSuccessfull;
        #endregion

        #region InputOutputDefinitions
        //inputs
        public override string[] InputContextVariables
		{
			get
			{
				if (SubTreePrefab != null)
				{
					return SubTreePrefab.InputContextVariables;
				}
			
				return new string[0];
			}
		}

		//outputs
		public override string[] OutputContextVariables
		{
			get
			{
				if (SubTreePrefab != null)
				{
					return SubTreePrefab.OutputContextVariables;
				}

				return new string[0];
			}
		}
        #endregion

        /// <summary>
        /// Description of this node to be displayed in the editor.
        /// </summary>
        public override string NodeDescription
        {
            get
            {
                return "This Node can be used to run another CoroutineTree prefab in the middle of a tree." + 
                    " Basically, it will create an instance of the given prefab and execute it after setting itself as the parent.";
            }
        }

        #region CoroutineTreeNode Protected

        protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
		{
            // A null SubTreePrefab is not checked here, although the input and output properties
            // allow it.
            m_bIsSuccessfull = false;
            m_pRunningSubTreeReference = Instantiate(SubTreePrefab);
            m_pRunningSubTreeReference.transform.parent = transform;
            // Setting Parent routes the subtree's result back through OnChildSuccessfull or
            // OnChildFailure, which set m_bIsSuccessfull.
            m_pRunningSubTreeReference.Parent = this;

            //This makes sure that any awake of the subtree we just instantiated happen first,
            //then we move on to ready the tree, thus disregarding any initialization order between them.
            yield return null;

            m_pRunningSubTreeReference.ReadyCoroutineTree(Parser);
            yield return StartCoroutine(m_pRunningSubTreeReference.Execute(pContext));

            // The last child callback decides the outcome; with no callback at all, the run fails.
            if (m_bIsSuccessfull)
            {
                dNotifySuccess("Success in running the subtree with name: " + SubTreePrefab.Name);
            }
            else
            {
                dNotifyFailure("Failed to run the subtree with name: " + SubTreePrefab.Name);
            }
		}

		protected override void OnChildSuccessfull (string sChildName, string sMessage)
		{
			base.OnChildSuccessfull (sChildName, sMessage);
            m_bIsSuccessfull = true;
		}

		protected override void OnChildFailure (string sChildName, string sError)
		{
			base.OnChildFailure (sChildName, sError);
			m_bIsSuccessfull = false;
        }

        public override void ClearNode()
        {
            base.ClearNode();

            // The instance lives until ClearNode removes it, not when execution ends.
            if (m_pRunningSubTreeReference != null)
            {
                DestroyImmediate(m_pRunningSubTreeReference.gameObject);
            }

            m_pRunningSubTreeReference = null;
        }

        #endregion
    }
}
