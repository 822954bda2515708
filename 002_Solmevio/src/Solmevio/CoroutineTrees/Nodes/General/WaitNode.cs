/*
 * Waits a set time, writes configured true and false flags into the tree context, then reports
 * success or failure as m_bSuccess selects. The wait uses either WaitForSeconds or a countdown
 * over FixedUpdate steps. Flag names come from two comma-separated text fields: each piece is
 * trimmed, empty pieces are skipped, and the true flags are injected before the false ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.General
{
    /// <summary>
    /// Simple node that can be used to test the flow of the Trees. 
    /// It can also be used to make a tree wait for the amount of time in the LoadingTime property. 
    /// </summary>
    public class WaitNode : BaseCoroutineNode
    {
        [Header("Wait Time"), 
            Tooltip("Waits for this amount of seconds.")]
        public float    m_fWaitTime;
        /// <summary>
        /// When set, time is counted in physics steps instead of with WaitForSeconds.
        /// </summary>
        [Tooltip("If TRUE, waits using the FixedUpdate.")]
        public bool     m_bFramerateIndependent;
        
        /// <summary>
        /// Decides only the reported outcome; the flags are written in either case.
        /// </summary>
        [Header("Output")]
        public bool     m_bSuccess;
        [SerializeField, TextArea(1, 10), Tooltip("Populates the Context with these comma (',') separated variables as TRUE.")]
        protected string m_sTrueOutputVariables = string.Empty;
        [SerializeField, TextArea(1, 10), Tooltip("Populates the Context with these comma (',') separated variables as FALSE.")]
        protected string m_sFalseOutputVariables = string.Empty;

        #region InputOutputDefinitions
        //outputs
        public override string[] OutputContextVariables
        {
            get
            {
                // Pieces are returned as split, untrimmed and including empty ones, so an empty
                // field adds one empty string. ExecuteStep trims and filters its own split
                // instead.
                List<string> OutputVariables = new List<string>();
                OutputVariables.AddRange(m_sTrueOutputVariables.Split(','));
                OutputVariables.AddRange(m_sFalseOutputVariables.Split(','));

                return OutputVariables.ToArray();
            }
        }

        //inputs
        public override string[] InputContextVariables
        {
            get
            {
                return new string[] {};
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
                return "Simple node that can be used to test the flow of the Trees." +
                    " It can also be used to make a tree wait for the amount of time in the LoadingTime property.";
            }
        }

		protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            if (!m_bFramerateIndependent )
            {
                yield return new WaitForSeconds(m_fWaitTime);
            }
            else
            {
                float duration = m_fWaitTime;

                // Each physics step subtracts fixedDeltaTime. For example, 0.1 s with a step of
                // 0.02 takes 5 steps, and 0.05 s takes 3, which slightly overshoots. A wait of
                // zero or less runs no steps.
                while (duration > 0f)
                {
                    yield return new WaitForFixedUpdate();
                    duration -= Time.fixedDeltaTime;
                }
            }

            string[] sTrueVariables = m_sTrueOutputVariables.Split(',');

            foreach (string sTrueVariable in sTrueVariables)
            {
                // Trimming allows spaces after commas, and blank pieces such as the one after a
                // trailing comma are skipped.
                string sTrueVariableKey = sTrueVariable.Trim();

                if (!string.IsNullOrEmpty(sTrueVariableKey))
                {
                    InjectInContext(pContext, sTrueVariableKey, true);
                }
            }

            string[] sFalseVariables = m_sFalseOutputVariables.Split(',');

            foreach (string sFalseVariable in sFalseVariables)
            {
                string sFalseVariableKey = sFalseVariable.Trim();

                if (!string.IsNullOrEmpty(sFalseVariableKey))
                {
                    InjectInContext(pContext, sFalseVariableKey, false);
                }
            }

            // One frame separates the context writes from the notification.
            yield return null;

            if (m_bSuccess)
            {
                dNotifySuccess(string.Format("Success on Node[{0}]", Name));
            }
            else
            {
                dNotifyFailure(string.Format("Failure on Node[{0}]", Name));
            }

            // A final frame passes after notifying, and then the coroutine ends.
            yield return null;
        }
    }
}
