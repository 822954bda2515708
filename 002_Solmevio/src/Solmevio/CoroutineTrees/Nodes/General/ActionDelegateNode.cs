/*
 * Runs a delegate taken from the tree context with an optional argument array, also from the
 * context, between two configurable waits. The delegate entry must validate, or the run fails at
 * once. The argument entry may be missing, and then the delegate receives null. An exception
 * thrown by the delegate is caught and reported as a failure, and WaitAfterRun is skipped.
 * Otherwise success follows after that second wait.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.General
{
    public class ActionDelegateNode : BaseCoroutineNode
    {
        #region ContextVariableKeys
        protected const string DELEGATE_TO_RUN_KEY = "ActionDelegate:DelegateToRun";
        protected const string DELEGATE_PARAMS_KEY = "ActionDelegate:DelegateParams";
        #endregion

        #region AcceptedTypes
        /// <summary>
        /// Only Action&lt;object[]&gt; passes validation, so a delegate with any other signature
        /// has to be wrapped to take a single object array.
        /// </summary>
        public static readonly Type[] DELEGATE_TO_RUN_TYPES = new Type[] { typeof(Action<object[]>) };
        public static readonly Type[] DELEGATE_PARAMS_TYPES = new Type[] { typeof(object[]) };
        #endregion

        /// <summary>
        /// Seconds to wait before the call and after it. The second wait is skipped when the call
        /// throws.
        /// </summary>
        public float WaitBeforeRun;
        public float WaitAfterRun;

        #region InputOutputDefinitions
		//inputs
		public override string[] InputContextVariables
		{
			get
			{
				return new string[] {
					DELEGATE_TO_RUN_KEY,
                    DELEGATE_PARAMS_KEY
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
                return "Runs a delegate with the given parameters. These must be set through the context.";
            }
        }

		//outputs
		public override string[] OutputContextVariables
		{
			get
			{
				return new string[] {};
			}
		}
		#endregion

        #region CoroutineTreeNode Protected

        /// <summary>
        /// Method that will be executed on this Node's turn to execute.
        /// Must call either dNotifySuccess or dNotifyFailure when finished.
        /// </summary>
        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            Action<object[]> pDelegate = null;
            object[] pDelegateParams = null;

            string sDelegateValidationResult = ValidateInContext(pContext, DELEGATE_TO_RUN_KEY, new System.Collections.Generic.List<Type>(DELEGATE_TO_RUN_TYPES), false, false, false);

            if (string.IsNullOrEmpty(sDelegateValidationResult))
            {
                pDelegate = ExtractFromContext<Action<object[]>>(pContext, DELEGATE_TO_RUN_KEY, false, false);
            }
            else
            {
				dNotifyFailure(sDelegateValidationResult);
				yield break;
            }

            string sDelegateParamsValidationResult = ValidateInContext(pContext, DELEGATE_PARAMS_KEY, new System.Collections.Generic.List<Type>(DELEGATE_PARAMS_TYPES), false, false, false);

            // There is no else branch: a missing or invalid argument entry leaves pDelegateParams
            // null, and the call still happens with null.
            if (string.IsNullOrEmpty(sDelegateParamsValidationResult))
            {
                pDelegateParams = ExtractFromContext<object[]>(pContext, DELEGATE_PARAMS_KEY, false, false);
            }

            yield return new WaitForSeconds(WaitBeforeRun);

            // Only the call sits inside the try, because C# allows no yield return inside a try
            // that has a catch. The failure text names the exception type and the delegate's
            // method.
            try
            {
                pDelegate(pDelegateParams);
            }
            catch (Exception e)
            {
                dNotifyFailure("Exception [" + e.GetType().Name + "] Thrown in Delegate [" + pDelegate.Method.Name + "]: " + e.Message);
                yield break;
            }

            yield return new WaitForSeconds(WaitAfterRun);
            dNotifySuccess("Successfully ran delegate: " + pDelegate.Method.Name);
            yield break;
        }

        #endregion
    }
}
