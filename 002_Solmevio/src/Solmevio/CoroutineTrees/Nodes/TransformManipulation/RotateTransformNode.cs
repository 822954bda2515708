/*
 * Turns one transform from its current rotation to a target rotation over a set time, as one
 * coroutine step of a node tree. ExecuteStep reads the transform to turn, the target and the
 * duration from the shared context. It falls back to the inspector fields for the target and the
 * duration. It then yields once per frame, blending by the elapsed fraction of the duration until
 * that fraction reaches 1, and reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.TransformManipulation
{
	public class RotateTransformNode : BaseCoroutineNode
	{
		/// <summary>
		/// Context keys read by ExecuteStep; the same three are listed by InputContextVariables.
		/// </summary>
		private const string TARGET_TRANSFORM_TO_ROTATE_KEY = "RotateTransform:TransformToRotate";
		private const string TARGET_ROTATION_KEY = "RotateTransform:TargetRotation";
		private const string TIME_TO_ROTATE_KEY = "RotateTransform:TimeToRotate";

		/// <summary>
		/// A context value for the transform to turn passes validation only if it has one of these
		/// types.
		/// </summary>
		private static readonly System.Type[] TARGET_TRANSFORM_TO_ROTATE_TYPES = new System.Type[]
		{
			typeof(Transform),
			typeof(GameObject),
			typeof(Component)
		};

		private static readonly System.Type[] TARGET_ROTATION_TYPES = new System.Type[]
		{
			typeof(Transform),
			typeof(GameObject),
			typeof(Component)
		};

		/// <summary>
		/// A context duration may be a float or an int; either is read through
		/// ExtractFromContext&lt;float&gt;.
		/// </summary>
		private static readonly System.Type[] TIME_TO_ROTATE_TYPES = new System.Type[]
		{
			typeof(float),
			typeof(int)
		};

		/// <summary>
		/// Its world rotation is the target when the context holds no valid target rotation.
		/// </summary>
		[Tooltip("Will move the TransformToMove to this location if no valid Context Parameter is found.")]
		[Header("Rotate Transform Properties")]
		public Transform DefaultTargetRotation;
		/// <summary>
		/// Used as the target when neither the context nor DefaultTargetRotation gives a transform:
		/// local angles when RotateLocal is set, world angles otherwise.
		/// </summary>
		[Tooltip("Will be used as waypoint, if no default waypoin transform is given and no Context Parameter is found.")]
		public Vector3 DefaultTargetEulerAngles;
		/// <summary>
		/// Used only when the context has no valid duration; a negative value makes the step fail.
		/// </summary>
		[Tooltip("Will move the object to the location over this amount of seconds.")]
		public float DefaultTimeToRotate;
		[Tooltip("If the rotation should be applied locally or globally.")]
		public bool RotateLocal;

		#region Overrides
		public override string[] InputContextVariables
		{
			get
			{
				return new string[] { TARGET_TRANSFORM_TO_ROTATE_KEY, TARGET_ROTATION_KEY, TIME_TO_ROTATE_KEY };
			}

		}

		public override string NodeDescription
		{
			get
			{
				return string.Format("Rotates the transform of an object to the given target rotation linearly over the given amount of time.");
			}
		}

		public override string[] OutputContextVariables
		{
			get
			{
				return new string[0];
			}
		}


		#endregion


		protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
		{
			// The transform to turn has no default, so a failed validation ends the step with that
			// message.
			string sTargetTransformToRotateValidationOutcome = ValidateInContext(pContext, TARGET_TRANSFORM_TO_ROTATE_KEY, new System.Collections.Generic.List<System.Type>(TARGET_TRANSFORM_TO_ROTATE_TYPES), true, false);
			Transform pTransformToRotate = null;
			if (string.IsNullOrEmpty(sTargetTransformToRotateValidationOutcome))
			{
				pTransformToRotate = ExtractTransformFromContext(pContext, TARGET_TRANSFORM_TO_ROTATE_KEY);
			}
			else
			{
				dNotifyFailure(sTargetTransformToRotateValidationOutcome);
				yield break;
			}

			string sTargetRotationValidationOutcome = ValidateInContext(pContext, TARGET_ROTATION_KEY, new System.Collections.Generic.List<System.Type>(TARGET_ROTATION_TYPES), true, false);
			Transform pTargetRotation = null;
			if (string.IsNullOrEmpty(sTargetRotationValidationOutcome))
			{
				pTargetRotation = ExtractTransformFromContext(pContext, TARGET_ROTATION_KEY);
			}
			else
			{
				// If this is also null, pTargetRotation stays null and DefaultTargetEulerAngles
				// becomes the target below.
				if (DefaultTargetRotation != null)
				{
					pTargetRotation = DefaultTargetRotation;
				}
			}

			string sTimeToRotateValidationOutcome = ValidateInContext(pContext, TIME_TO_ROTATE_KEY, new System.Collections.Generic.List<System.Type>(TIME_TO_ROTATE_TYPES), true, false);
			float fTimeToRotate = 0f;
			if (string.IsNullOrEmpty(sTimeToRotateValidationOutcome))
			{
				fTimeToRotate = this.ExtractFromContext<float>(pContext, TIME_TO_ROTATE_KEY);
			}
			else
			{
				// Zero is accepted here as well as positive values.
				if (DefaultTimeToRotate >= 0f)
				{
					fTimeToRotate = DefaultTimeToRotate;
				}
				else
				{
					dNotifyFailure(sTimeToRotateValidationOutcome + "\nThe Default value cannot be negative!");
					yield break;
				}
			}


			// Taken once, before either branch, so elapsed time counts from the frame the blend
			// starts.
			float fStartTime = Time.time;

			if (RotateLocal)
			{
				// Both end points are fixed before the loop, so later movement of the target
				// transform does not change where the blend ends.
				Vector3 vTransformInitialRotation = pTransformToRotate.localEulerAngles;
				// The target is a rotation in the parent's space: the default Euler angles, or the
				// target transform's world rotation brought into the parent's space.
				Vector3 vTargetRotation = DefaultTargetEulerAngles;
				if (pTargetRotation != null)
					vTargetRotation = (pTransformToRotate.parent != null ? Quaternion.Inverse(pTransformToRotate.parent.rotation) * pTargetRotation.rotation : pTargetRotation.rotation).eulerAngles;

				while (true)
				{
					// Elapsed fraction, clamped to 1: with a 2 second duration, 1 second in gives
					// 0.5 and 3 seconds in gives 1.
					float fCurrentTime = (Time.time - fStartTime);
					fCurrentTime /= fTimeToRotate;
					fCurrentTime = Mathf.Min(fCurrentTime, 1f);
					// The rotations are blended the short way round: from 350 to 10 it turns 20 degrees.
					pTransformToRotate.localRotation = Quaternion.Lerp(Quaternion.Euler(vTransformInitialRotation), Quaternion.Euler(vTargetRotation), fCurrentTime);

					// The clamp makes this comparison exact, so the final frame writes the target
					// rotation itself before the loop ends.
					if (fCurrentTime == 1)
					{
						break;
					}
					yield return null;
				}
			}
			else
			{
				// World branch: both ends are world Euler angles and the result is written to
				// rotation.
				Vector3 vTransformInitialRotation = pTransformToRotate.eulerAngles;
				Vector3 vTargetRotation = pTargetRotation == null ? DefaultTargetEulerAngles : pTargetRotation.eulerAngles;

				while (true)
				{
					float fCurrentTime = (Time.time - fStartTime);
					fCurrentTime /= fTimeToRotate;
					fCurrentTime = Mathf.Min(fCurrentTime, 1f);
					pTransformToRotate.rotation = Quaternion.Lerp(Quaternion.Euler(vTransformInitialRotation), Quaternion.Euler(vTargetRotation), fCurrentTime);

					if (fCurrentTime == 1)
					{
						break;
					}
					yield return null;
				}
			}

			// Reached only after the blend reaches fraction 1.
			dNotifySuccess("Reached waypoint!");
			yield break;
		}
	}
}
