/*
 * Rotates a transform over time until it faces a target, as a coroutine-tree step. The transform
 * to turn must be in the context. The target may be a GameObject or component, a world position or
 * a rotation from the context, or DefaultLookAtTarget. The duration comes from the context or
 * DefaultTimeToLookAt. Positions and rotations become a temporary _Pointer_ GameObject so every
 * target is handled as a transform, and that pointer is destroyed once the end rotation is
 * computed; the transform then moves from its start rotation toward the end rotation, one step per
 * frame, until the duration has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.TransformManipulation
{
    public class LookAtNode : BaseCoroutineNode
    {
        [Header("Translate Transform Properties")]
        [Tooltip("Will be used as waypoint, if no default waypoin transform is given and no Context Parameter is found.")]
        public Transform DefaultLookAtTarget;

        /// <summary>
        /// Used when the context has no valid duration. A negative value makes the step fail rather
        /// than run.
        /// </summary>
        [Tooltip("Will move the object to the location over this amount of seconds.")]
        public float DefaultTimeToLookAt;

        /// <summary>
        /// Entries are compared case-insensitively against x, y and z, and any other entry has no
        /// effect.
        /// </summary>
        [Tooltip("X, Y or Z will be kept during the look at.")]
        public string[] IgnoredAxis;

        private static readonly Type[] AFFECTED_TRANSFORM_TYPES = new Type[] { typeof(Transform), typeof(GameObject), typeof(Component) };
        /// <summary>
        /// The target can be an object, a world position or a rotation. For a rotation, the
        /// transform looks along its forward direction.
        /// </summary>
        private static readonly Type[] TARGET_TRANSFORM_TYPES = new Type[] { typeof(GameObject), typeof(Component), typeof(Vector3), typeof(Quaternion) };
        /// <summary>
        /// Validation accepts an int duration, and it is read as a float.
        /// </summary>
        private static readonly Type[] TIME_TO_ROTATE_TYPES = new Type[] { typeof(float), typeof(int) };

        private const string AFFECTED_TRANSFORM_KEY = "LookAt:AffectedTransform";
        private const string TARGET_TRANSFORM_KEY = "LookAt:TargetTransform";
        private const string TIME_TO_LOOK_AT_KEY = "LookAt:TimeToRotate";

        public override string[] InputContextVariables
        {
            get
            {
                return new string[] { AFFECTED_TRANSFORM_KEY, TARGET_TRANSFORM_KEY, TIME_TO_LOOK_AT_KEY};
            }
        }

        public override string NodeDescription
        {
            get
            {
                return string.Format("Looks At the target transform. Calculations are done in world space.");
            }
        }

        public override string[] OutputContextVariables
        {
            get
            {
                return new string[] { };
            }
        }

        protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
        {
            string sAffectedTransformValidationOutcome = ValidateInContext(pContext, AFFECTED_TRANSFORM_KEY, new List<Type>(AFFECTED_TRANSFORM_TYPES), true, false, false);
            Transform pAffectedTransform = null;

            // There is no default for the rotated transform, so a missing one always fails the
            // step.
            if (!string.IsNullOrEmpty(sAffectedTransformValidationOutcome))
            {
                dNotifyFailure(sAffectedTransformValidationOutcome);
                yield break;
            }

            pAffectedTransform = ExtractTransformFromContext(pContext, AFFECTED_TRANSFORM_KEY);
            string sTargetTransformValidationOutcome = ValidateInContext(pContext, TARGET_TRANSFORM_KEY, new List<Type>(TARGET_TRANSFORM_TYPES), true, false, false);
            Transform tTargetTransform = null;
            GameObject goPointer = null;

            if (!string.IsNullOrEmpty(sTargetTransformValidationOutcome))
            {
                if(DefaultLookAtTarget == null)
                {
                    dNotifyFailure(sTargetTransformValidationOutcome);
                    yield break;
                }
                else
                {
                    tTargetTransform = DefaultLookAtTarget;
                }
            }
            else
            {
                // A given value matches only one of the branches below, so at most one of them
                // sets the target.
                if(pContext.ValueIsOfType<Component>(TARGET_TRANSFORM_KEY, true) || pContext.ValueIsOfType<GameObject>(TARGET_TRANSFORM_KEY, true))
                {
                    tTargetTransform = ExtractTransformFromContext(pContext, TARGET_TRANSFORM_KEY);
                }

                if(pContext.ValueIsOfType<Vector3>(TARGET_TRANSFORM_KEY, false))
                {
                    // This temporary transform is destroyed once the end rotation is known.
                    goPointer = new GameObject("_Pointer_");
                    tTargetTransform = goPointer.transform;
                    tTargetTransform.position = ExtractFromContext<Vector3>(pContext, TARGET_TRANSFORM_KEY, false, false);
                }

                if(pContext.ValueIsOfType<Quaternion>(TARGET_TRANSFORM_KEY, false))
                {
                    goPointer = new GameObject("_Pointer_");
                    tTargetTransform = goPointer.transform;
                    tTargetTransform.rotation = ExtractFromContext<Quaternion>(pContext, TARGET_TRANSFORM_KEY, false, false);
                    // A rotation target becomes a point one unit ahead of the affected transform
                    // along that rotation's forward axis. For example, an identity rotation with
                    // the transform at (2,0,0) puts the pointer at (2,0,1), so the look direction
                    // is world forward.
                    tTargetTransform.position = pAffectedTransform.position + tTargetTransform.rotation * Vector3.forward;
                }
            }

            string sTimeToRotateValidationOutcome = ValidateInContext(pContext, TIME_TO_LOOK_AT_KEY, new List<Type>(TIME_TO_ROTATE_TYPES), true, false, false);
            float fTimeToRotate = 0.0f;

            if (!string.IsNullOrEmpty(sTimeToRotateValidationOutcome))
            {
                // Zero is allowed as a default and only a negative value fails. The pointer made
                // above is destroyed first, so the failure leaves no temporary object behind.
                if(DefaultTimeToLookAt < 0.0f)
                {
                    if(goPointer != null)
                    {
                        UnityEngine.Object.Destroy(goPointer);
                    }
                    dNotifyFailure(sTimeToRotateValidationOutcome + "\nThe Default value cannot be negative!");
                    yield break;
                }
                else
                {
                    fTimeToRotate = DefaultTimeToLookAt;
                }
            }
            else
            {
                fTimeToRotate = ExtractFromContext<float>(pContext, TIME_TO_LOOK_AT_KEY, false, false);
            }

            float fStartTime = Time.time;
            // The start rotation and start time are taken once here. The loop interpolates from
            // these fixed values rather than from the current rotation, so the turn advances
            // evenly.
            Quaternion qStartRotation = pAffectedTransform.rotation;

            // The end rotation faces along the line from the affected transform to the target,
            // using the world up axis.
            Quaternion qEndRotation = Quaternion.LookRotation(tTargetTransform.position - pAffectedTransform.position);

            for(int i = 0; i < IgnoredAxis.Length; ++i)
            {
                if(IgnoredAxis[i].ToLower() == "x")
                {
                    // Each ignored axis sets the matching component of the end quaternion to zero.
                    qEndRotation.x = 0.0f;
                }

                if(IgnoredAxis[i].ToLower() == "y")
                {
                    qEndRotation.y = 0.0f;
                }

                if(IgnoredAxis[i].ToLower() == "z")
                {
                    qEndRotation.z = 0.0f;
                }
            }

            // This is the target point with each ignored axis copied from the affected transform's
            // position.
            Vector3 vFinalLookAtPosition = tTargetTransform.position;

            for(int i = 0; i < IgnoredAxis.Length; ++i)
            {
                if(IgnoredAxis[i].ToLower() == "x")
                {
                    vFinalLookAtPosition.x = pAffectedTransform.position.x;
                }

                if(IgnoredAxis[i].ToLower() == "y")
                {
                    vFinalLookAtPosition.y = pAffectedTransform.position.y;
                }

                if(IgnoredAxis[i].ToLower() == "z")
                {
                    vFinalLookAtPosition.z = pAffectedTransform.position.z;
                }
            }

            if(goPointer != null)
            {
                // Destroy is deferred to the end of the frame, and everything needed from the
                // pointer has already been read.
                UnityEngine.Object.Destroy(goPointer);
            }

            while (true)
            {
                // Progress is elapsed time over the duration, clamped to 1. With a 2-second
                // duration, 0.5 seconds in gives 0.25, and anything from 2 seconds on gives 1.
                float fCurrentTime = Time.time - fStartTime;
                fCurrentTime /= fTimeToRotate;
                fCurrentTime = Mathf.Min(fCurrentTime, 1.0f);

                pAffectedTransform.rotation = Quaternion.Lerp(qStartRotation, qEndRotation, fCurrentTime);
                
                // The final pass writes the exact end rotation before leaving; otherwise the step
                // waits one frame and recomputes. Time.time is scaled, so a zero time scale stalls
                // the turn.
                if(fCurrentTime == 1.0f)
                {
                    break;
                }

                yield return null;
            }

            dNotifySuccess("Successfully looked at the given transform!");
            yield break;
        }
    }
}
