/*
 * Plays a named clip on a legacy Animation component found through the tree context, then reports
 * success. ExecuteStep resolves three inputs in order: first the target object, which is required
 * and fails the run at once if absent; then the clip name, taken from the context or else
 * DefaultAnimationName; then the speed, taken from the context or else DefaultAnimationSpeed. It
 * then checks that the clip exists, sets the state's speed (and its start time when reversed),
 * cross-fades to it, and can wait for a fraction of the clip's length. Each path calls exactly one
 * of the two notify callbacks and then ends the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.AnimationControl
{
    public class PlayLegacyAnimationNode : BaseCoroutineNode
    {
        #region ContextVariableKeys
        /// <summary>
        /// The prefix keeps these keys distinct from other nodes' entries in the shared context,
        /// for example the keys of WaitAnimationPercentageNode.
        /// </summary>
        private const string TARGET_ANIMATED_OBJECT_KEY = @"PlayLegacyAnimation:TargetAnimatedObject";
        private const string ANIMATION_NAME_KEY = @"PlayLegacyAnimation:AnimationName";
        private const string ANIMATION_SPEED_KEY = @"PlayLegacyAnimation:AnimationSpeed";

        #endregion

        #region SerializedVariables
        
        /// <summary>
        /// When set, the state starts at the clip's end and runs at the negated resolved speed, so
        /// a speed of 1.5 becomes -1.5.
        /// </summary>
        [Tooltip("When true, will set the clip's time to its length and set the animation speed to negative.")]
        public bool bPlayReversed;
        
        /// <summary>
        /// Fraction of the clip's length to wait after the cross-fade. A value of 0 or less skips
        /// the wait, so success comes one frame after playing. For example, a 2 s clip with 0.5
        /// waits 1 s.
        /// </summary>
        [Tooltip("If should return success only when the animation is finished.")]
        public float WaitPercentage;

        /// <summary>
        /// Passed to both the validation and the extraction of the target, so both search for the
        /// component the same way.
        /// </summary>
        [Tooltip("Seek the animation component in the children of the object.")]
        public bool LookComponentInChildren;

        /// <summary>
        /// Used only when the context has no valid name entry. When this is empty, a missing
        /// context name fails the run.
        /// </summary>
        [Header("Play Legacy Animation Properties"), Tooltip("Default speed to play the animation in.")]
        public string DefaultAnimationName = string.Empty;
        /// <summary>
        /// Used only when the context speed does not validate. It must be above zero, otherwise
        /// that run fails.
        /// </summary>
        [Tooltip("Default speed to play the animation in.")]
        public float DefaultAnimationSpeed = 1f;

        #endregion

        #region AcceptedTypes
        /// <summary>
        /// The target may be the component itself, a GameObject or any Component. The null check
        /// after extraction catches a resolved object that has no Animation.
        /// </summary>
        private static readonly Type[] TARGET_ANIMATED_OBJECT_TYPES = new Type[] { typeof(Animation), typeof(GameObject), typeof(Component) };
        private static readonly Type[] ANIMATION_NAME_TYPES = new Type[] { typeof(string) };
        /// <summary>
        /// A speed stored as float, double or int passes validation, and it is then read back as a
        /// float.
        /// </summary>
        private static readonly Type[] ANIMATION_SPEED_TYPES = new Type[] { typeof(float), typeof(double), typeof(int) };

        #endregion

        #region InputOutputDefinitions
        //inputs
        public override string[] InputContextVariables
        {
            get
            {
                // A new array is built on every read.
                return new string[]{
                    TARGET_ANIMATED_OBJECT_KEY,
                    ANIMATION_NAME_KEY,
                    ANIMATION_SPEED_KEY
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
                return @"This node will Play an animation using the Animation (Legacy) Component." +
                    @" It will attempt to get the object to animate from the Context. This object must be" +
                    @" either an Animation Component, a GameObject with a Animation Component or" +
                    @" a Component whose GameObject has an Animation Component. It will fail if no object to animate" +
                    " is found.\n" +
                    @"The AnimationName and AnimationSpeed parameters will be taken from the Context if their keys" +
                    @" exists and they are of the correct types: string and float, respectively. Otherwise, they will be" +
                    @" taken from the Default serialized parameters in the Node. It will fail if the AnimationName does not" +
                    @" exist in the Context, Default parameter or the Animation Component doesn't have the animation.";
            }
        }
        
        #region CoroutineTreeNode Protected

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            Animation pAnimationObject = null;
            // Validation runs before extraction. A non-empty result is the error text, and it ends
            // the run.
            string sTargetAnimatedObjValidationResult = ValidateInContext(pContext,  TARGET_ANIMATED_OBJECT_KEY, 
                new List<Type>(TARGET_ANIMATED_OBJECT_TYPES), true, LookComponentInChildren, false);
            if (!string.IsNullOrEmpty(sTargetAnimatedObjValidationResult))
            {
                dNotifyFailure(sTargetAnimatedObjValidationResult);
                yield break;
            }

            pAnimationObject = ExtractFromContext<Animation>(pContext, TARGET_ANIMATED_OBJECT_KEY,LookComponentInChildren, false);
            // Validation can pass while the resolved object holds no Animation, so a null here is
            // a separate failure.
            if (pAnimationObject == null)
            {
                dNotifyFailure("No animation component found");
                yield break;
            }

            string sAnimationName = string.Empty;
            string sAnimationNameValidationResult = ValidateInContext(pContext,  ANIMATION_NAME_KEY, 
                new List<Type>(ANIMATION_NAME_TYPES), true, false, false);

            // A missing or invalid context name falls back to the default. The validation message
            // becomes the failure only when there is no default either.
            if (!string.IsNullOrEmpty(sAnimationNameValidationResult))
            {
                if (string.IsNullOrEmpty(DefaultAnimationName))
                {
                    dNotifyFailure(sAnimationNameValidationResult);
                    yield break;
                }

                sAnimationName = DefaultAnimationName;
            }
            else
            {
                sAnimationName = ExtractFromContext<string>(pContext, ANIMATION_NAME_KEY, LookComponentInChildren, false);
            }

            // This starting value never survives: it is overwritten below, or the run ends first.
            float sAnimationSpeed = 1f;
            string sAnimationSpeedValidationResult = ValidateInContext(pContext,  ANIMATION_SPEED_KEY, 
                new List<Type>(ANIMATION_SPEED_TYPES), true, false, false);

            if (!string.IsNullOrEmpty(sAnimationSpeedValidationResult))
            {
                // A zero or negative default is refused rather than used, so this fallback never
                // plays the clip backwards or freezes it.
                if (DefaultAnimationSpeed <= 0f)
                {
                    dNotifyFailure(sAnimationSpeedValidationResult);
                    yield break;
                }

                sAnimationSpeed = DefaultAnimationSpeed;
            }
            else
            {
                sAnimationSpeed = ExtractFromContext<float>(pContext, ANIMATION_SPEED_KEY, false, false);
            }

            // GetClip returns null for a name the component lacks. The state lookup and the length
            // reads below depend on the clip existing.
            if (pAnimationObject.GetClip(sAnimationName) == null)
            {
                dNotifyFailure( string.Format("Failed to Play animation[{0}] on target[{1}] because no clip with" +
                " this name exists on it!", sAnimationName, pAnimationObject.gameObject.name));
                yield break;
            }

            AnimationState pState = pAnimationObject[sAnimationName];

            //declare our animation
            if (bPlayReversed)
            {
                // Reversed play starts at the clip's end and counts down at the negated speed. For
                // example, a 3 s clip at speed 2 starts at time 3 with speed -2.
                pState.time = pAnimationObject.GetClip(sAnimationName).length;
                pState.speed = -sAnimationSpeed;
            }
            else
            {
                pState.speed = sAnimationSpeed;
            }

            //play the thing
            pAnimationObject.CrossFade(sAnimationName);

            // One frame passes after the cross-fade before any wait or notification.
            yield return null;

            if (WaitPercentage > 0)
            {
                // The wait is the clip length times WaitPercentage and does not scale with speed.
                // For example, a 4 s clip with 0.25 waits 1 s at any speed.
                float fWaitTime = pAnimationObject.GetClip(sAnimationName).length * WaitPercentage;
                yield return new WaitForSeconds(fWaitTime);
            }
       

            dNotifySuccess(string.Format("Played animation[{0}] on target[{1}]!", sAnimationName, pAnimationObject.gameObject.name));
            yield break;
        }

        #endregion
    }
}
