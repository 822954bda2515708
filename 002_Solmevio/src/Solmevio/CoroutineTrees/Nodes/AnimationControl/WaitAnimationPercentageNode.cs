/*
 * Waits until a clip that is already playing on a legacy Animation component reaches a given
 * fraction of its length, then reports success. ExecuteStep resolves the target from the context.
 * It then requires the clip named by DefaultAnimationName to exist and to be playing at that
 * moment. Finally it waits for the remaining time, computed from the state's current time. It
 * starts no playback itself, so the clip must already have been started elsewhere when this node
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.AnimationControl
{
    public class WaitAnimationPercentageNode : BaseCoroutineNode
    {
        #region ContextVariableKeys
        private const string TARGET_ANIMATED_OBJECT_KEY = @"WaitAnimationPercentageNode:TargetAnimatedObject";

        #endregion

        #region SerializedVariables
        
        /// <summary>
        /// Fraction of the clip length to reach: 1 means the end and 0.5 means halfway.
        /// </summary>
        [Tooltip("If should return success only when the animation is finished.")]
        public float TriggerOnPercentage;

        [Tooltip("Seek the animation component in the children of the object.")]
        public bool LookComponentInChildren;

        /// <summary>
        /// Name of the clip that must already be playing. No context input can override it.
        /// </summary>
        [Header("Animation Event Properties"), Tooltip("Default speed to play the animation in.")]
        public string DefaultAnimationName = string.Empty;
        /// <summary>
        /// Passed with LookComponentInChildren to both the validation and the extraction of the
        /// target, unlike PlayLegacyAnimationNode, which passes false there.
        /// </summary>
        [Tooltip("Seek the animation component in the children of the object.")]
        public bool LookComponentInParent = true;

        #endregion

        #region AcceptedTypes
        private static readonly Type[] TARGET_ANIMATED_OBJECT_TYPES = new Type[] { typeof(Animation), typeof(GameObject), typeof(Component) };

        #endregion

        #region InputOutputDefinitions
        //inputs
        public override string[] InputContextVariables
        {
            get
            {
                return new string[]{
                    TARGET_ANIMATED_OBJECT_KEY
                };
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

        public override string NodeDescription
        {
            get
            {
                return @"Must be started together with a PlayLegacyAnimationNode! Waits until the given animated object is playing the" +
                @" default animation name and the percentage played is equal the given percentage. Success upon reaching the time. Fails" +
                @" if the animation of the given name is not playing!";
            }
        }
        
        #region CoroutineTreeNode Protected

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            Animation pAnimationObject = null;
            string sTargetAnimatedObjValidationResult = ValidateInContext(pContext,  TARGET_ANIMATED_OBJECT_KEY, 
                new List<Type>(TARGET_ANIMATED_OBJECT_TYPES), true, LookComponentInChildren, LookComponentInParent);
            if (!string.IsNullOrEmpty(sTargetAnimatedObjValidationResult))
            {
                dNotifyFailure(sTargetAnimatedObjValidationResult);
                yield break;
            }

            // The same search flags as the validation above are used, so both calls resolve the
            // same object.
            pAnimationObject = ExtractFromContext<Animation>(pContext, TARGET_ANIMATED_OBJECT_KEY,LookComponentInChildren, LookComponentInParent);
            if (pAnimationObject == null)
            {
                dNotifyFailure("No animation component found");
                yield break;
            }

            AnimationClip pClip = pAnimationObject.GetClip(DefaultAnimationName);

            // A missing clip fails the run before the playing check below, which gives a separate
            // message for each case.
            if (pClip == null)
            {
                dNotifyFailure(string.Format("No clip named {0} in the {1} object.", DefaultAnimationName, pAnimationObject.name));
                yield break;
            }

            // The run fails instead of waiting when the clip is not playing at this exact moment,
            // so this node must start after the clip has started.
            if (! pAnimationObject.IsPlaying(DefaultAnimationName))
            {
                dNotifyFailure(string.Format("Object [{1}] not playing clip named [{0}].", DefaultAnimationName, pAnimationObject.name));
                yield break;
            }

            AnimationState pState = pAnimationObject[DefaultAnimationName];

            // Remaining wait = length × fraction − current state time. For example, a 4 s clip at
            // 0.75 with the state already at 1 s waits 2 s. If the state is already past that
            // point, the result is zero or negative and gives no real wait.
            float fEventTime = pClip.length * TriggerOnPercentage;

            fEventTime -= pState.time;
            
            yield return new WaitForSeconds(fEventTime);

            dNotifySuccess("Successfully waited for the animation percentage.");
            yield break;
        }

        #endregion
    }
}
