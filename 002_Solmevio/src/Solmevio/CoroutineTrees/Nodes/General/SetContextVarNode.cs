/*
 * Copies values between entries of the tree context, pairing VariablesToGetKeys[i] with
 * VariablesToSetKeys[i]. ExecuteStep first checks that the two arrays have equal length, then
 * walks the pairs in order. For each pair the source must exist, and the destination is
 * overwritten, or added when missing if ShouldCreate is set. With ShouldConsumeGetVariable, the
 * source is then cleared to null. A failure partway stops the loop but keeps every pair already
 * written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.General
{
    public class SetContextVarNode : BaseCoroutineNode
    {
        #region SerializedVariables
        /// <summary>
        /// These keys are also reported as the node's inputs, and VariablesToSetKeys as its
        /// outputs.
        /// </summary>
        [Header("Set Context Var Node Properties"),
           Tooltip("Gets the value from these variables and sets them in the Tree's Context with the key at the corresponding index of VariablesToSetKeys.")]
        public string[] VariablesToGetKeys;
        [Tooltip("Sets the value of these variables in the Tree's Context with the values on the corresponding index of the VariablesToGetKeys.")]
        public string[] VariablesToSetKeys;
        
        /// <summary>
        /// One flag covers every pair: a missing destination is added only when it is set, and
        /// otherwise the run fails at that pair.
        /// </summary>
        [Tooltip("If the VariablesToSetKeys in this index should be created to store the value held by the given VariablesToGetKeys.")]
        public bool ShouldCreate;

        /// <summary>
        /// Clearing writes null into the source entry rather than removing its key.
        /// </summary>
        [Tooltip("If this should clear the VariablesToGeyKeys slot in the Context after setting it.")]
        public bool ShouldConsumeGetVariable;
        #endregion

        public override string[] InputContextVariables
        {
            get
            {
                return VariablesToGetKeys == null ? new string[0] : VariablesToGetKeys;
            }
        }
        public override string[] OutputContextVariables
        {
            get
            {
                return VariablesToSetKeys == null ? new string[0] : VariablesToSetKeys;
            }
        }

        /// <summary>
        /// Description of this node to be displayed in the editor.
        /// </summary>
        public override string NodeDescription
        {
            get
            {
                return "This node can be used to set Context Variables with the values contained in other ContextVariables.";
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            // The lengths are compared before any write, so a mismatch leaves the context
            // unchanged.
            if (VariablesToGetKeys.Length != VariablesToSetKeys.Length)
            {
                dNotifyFailure("Failed due to inconsistent GetVariableKeys/SetVariableKeys array length. The length of the VariablesToSetKeys and VariablesToGetKeys arrays must be equal.");
                yield break;
            }

            for (int i = 0; i < VariablesToGetKeys.Length; i++)
            {
                string VariableToGetKey = VariablesToGetKeys[i];
                string VariableToSetKey = VariablesToSetKeys[i];
                object GetVar = null;

                // An absent source key fails the run. A key that is present with a null value is
                // copied as null.
                if (!pContext.ContainsKey(VariableToGetKey))
                {
                     dNotifyFailure("Failed to find variable to get: " + VariableToGetKey + " in the current CoroutineTreeContext.");
                    yield break;
                }
                else
                {
                    GetVar = pContext.GetValue<object>(VariableToGetKey);
                }

                // An existing destination is overwritten whatever ShouldCreate says, and the flag
                // matters only for missing keys.
                if (!pContext.ContainsKey(VariableToSetKey))
                {
                    if (ShouldCreate)
                    {
                        pContext.Add(VariableToSetKey, GetVar);
                    }
                    else
                    {
                        dNotifyFailure("Failed to find variable to set: " + VariableToSetKey+ " in the current CoroutineTreeContext.");
                        yield break;
                    }
                }else
                {
                    pContext[VariableToSetKey] = GetVar;
                }

                // Skipped when both keys are equal, since clearing would null the value just
                // written. For example, A→B with consume gives B = A's old value and A = null,
                // while A→A leaves A unchanged.
                if (ShouldConsumeGetVariable && VariableToGetKey != VariableToSetKey)
                {
                    pContext[VariableToGetKey] = null;
                }
            }

            // ShouldConsumeGetVariable clears each source slot after it is copied, and selects the
            // success message here.
            if (ShouldConsumeGetVariable)
            {
                dNotifySuccess("Successfully moved the the values in VariablesToGetKeys to the VariablesToSetKeys in the context.");
            }else
            {
                dNotifySuccess("Successfully set the the values of VariablesToSetKeys with the values in VariablesToGetKeys in the context.");
            }
        }
    }
}
