/*
 * Moves one transform from its position to a target point over a set time, as one coroutine step
 * of a node tree. ExecuteStep reads the transform to move, a waypoint and the duration from the
 * shared context. It falls back to the inspector fields for the waypoint and the duration. It then
 * yields once per frame, interpolating by the elapsed fraction until that fraction reaches 1, and
 * reports success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.TransformManipulation
{
	public class TranslateTransformNode : BaseCoroutineNode
	{
		/// <summary>
		/// Context keys read by ExecuteStep; the same three are listed by InputContextVariables.
		/// </summary>
		private const string TARGET_TRANSFORM_TO_MOVE_KEY = "TranslateTransform:TransformToMove";
		private const string TARGET_WAYPOINT_KEY = "TranslateTransform:TargetWaypoint";
		private const string TIME_TO_MOVE_KEY = "TranslateTransform:TimeToMove";

		private static readonly System.Type[] TARGET_TRANSFORM_TO_MOVE_TYPES = new System.Type[]
		{
			typeof(Transform),
			typeof(GameObject),
			typeof(Component)
		};

		private static readonly System.Type[] TARGET_WAYPOINT_TYPES = new System.Type[]
		{
			typeof(Transform),
			typeof(GameObject),
			typeof(Component)
		};

		private static readonly System.Type[] TIME_TO_MOVE_TYPES = new System.Type[]
		{
			typeof(float),
			typeof(int)
		};

		/// <summary>
		/// Its world position is the target when the context holds no valid waypoint.
		/// </summary>
		[Tooltip("Will move the TransformToMove to this location if no valid Context Parameter is found.")]
		[Header("Translate Transform Properties")]
		public Transform DefaultWaypoint;
		/// <summary>
		/// Used when no waypoint transform is found: in local mode an offset, in world mode the
		/// target position itself.
		/// </summary>
		[Tooltip("Will be used as waypoint, if no default waypoin transform is given and no Context Parameter is found.")]
		public Vector3 DefaultTranslateAmount;
		/// <summary>
		/// Used only when the context has no valid duration; a negative value makes the step fail.
		/// </summary>
		[Tooltip("Will move the object to the location over this amount of seconds.")]
		public float DefaultTimeToMove;
		[Tooltip("If the translation should be applied locally or globally.")]
		public bool TranslateLocal;
		/// <summary>
		/// Applied only in the world branch.
		/// </summary>
		[Tooltip("If should invoke the LookAt at each step of the translation.")]
		public bool LookAtTarget;



		#region Overrides
		public override string[] InputContextVariables
		{
			get
			{
				return new string[] { TARGET_TRANSFORM_TO_MOVE_KEY, TARGET_WAYPOINT_KEY, TIME_TO_MOVE_KEY };
			}
		}

		public override string NodeDescription
		{
			get
			{
				return string.Format("Translates the transform of an object to the given waypoint linearly over the given amount of time.");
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
			// The transform to move has no default, so a failed validation ends the step with that
			// message.
			string sTargetTransformToMoveValidationOutcome = ValidateInContext(pContext, TARGET_TRANSFORM_TO_MOVE_KEY, new System.Collections.Generic.List<System.Type>(TARGET_TRANSFORM_TO_MOVE_TYPES), true, false);
			Transform pTransformToMove = null;
			if (string.IsNullOrEmpty(sTargetTransformToMoveValidationOutcome))
			{
				pTransformToMove = ExtractTransformFromContext(pContext, TARGET_TRANSFORM_TO_MOVE_KEY);
			}
			else
			{
				dNotifyFailure(sTargetTransformToMoveValidationOutcome);
				yield break;
			}

			string sTargetWaypointValidationOutcome = ValidateInContext(pContext, TARGET_WAYPOINT_KEY, new System.Collections.Generic.List<System.Type>(TARGET_WAYPOINT_TYPES), true, false);
			Transform pTargetWaypoint = null;
			if (string.IsNullOrEmpty(sTargetWaypointValidationOutcome))
			{
				pTargetWaypoint = ExtractTransformFromContext(pContext, TARGET_WAYPOINT_KEY);
			}
			else
			{
				// If this is also null, pTargetWaypoint stays null and DefaultTranslateAmount
				// decides the target below.
				if (DefaultWaypoint != null)
				{
					pTargetWaypoint = DefaultWaypoint;
				}
			}

			string sTimeToMoveValidationOutcome = ValidateInContext(pContext, TIME_TO_MOVE_KEY, new System.Collections.Generic.List<System.Type>(TIME_TO_MOVE_TYPES), true, false);
			float fTimeToMove = 0f;
			if (string.IsNullOrEmpty(sTimeToMoveValidationOutcome))
			{
				fTimeToMove = this.ExtractFromContext<float>(pContext, TIME_TO_MOVE_KEY);
			}
			else
			{
				if (DefaultTimeToMove >= 0f)
				{
					fTimeToMove = DefaultTimeToMove;
				}
				else
				{
					dNotifyFailure(sTimeToMoveValidationOutcome + "\nThe Default value cannot be negative!");
					yield break;
				}
			}

			if (TranslateLocal)
			{

				Vector3 vTransformInitialPosition = pTransformToMove.localPosition;
				// Without a waypoint, the target is the local position plus DefaultTranslateAmount
				// mapped by InverseTransformVector into the moved transform's own space. For an
				// unrotated, unscaled transform at (1,0,0), an amount of (0,0,5) gives a target of
				// (1,0,5).
				Vector3 vTargetPoint = pTransformToMove.InverseTransformVector(DefaultTranslateAmount) + vTransformInitialPosition;
				if (pTargetWaypoint != null)
				{
					// A waypoint's world position is converted into the parent's space, so the
					// target is the waypoint itself.
					vTargetPoint = pTransformToMove.parent != null ? pTransformToMove.parent.InverseTransformPoint(pTargetWaypoint.position) : pTargetWaypoint.position;
				}

				// Start time is taken after the target is fixed, so elapsed time counts from the
				// first frame of the move.
				float fStartTime = Time.time;

				while (true)
				{
					// Elapsed fraction, clamped to 1: with a 4 second duration, 1 second in gives
					// 0.25 and 5 seconds in gives 1.
					float fCurrentTime = (Time.time - fStartTime);
					fCurrentTime /= fTimeToMove;
					fCurrentTime = Mathf.Min(fCurrentTime, 1f);
					pTransformToMove.localPosition = Vector3.Lerp(vTransformInitialPosition, vTargetPoint, fCurrentTime);

					// The clamp makes this comparison exact, so the final frame writes the target
					// position itself before the loop ends.
					if (fCurrentTime == 1)
					{
						break;
					}
					yield return null;
				}
			}
			else
			{
				Vector3 vTransformInitialPosition = pTransformToMove.position;
				// In world mode DefaultTranslateAmount is not an offset: with no waypoint, the
				// object moves to that world point.
				Vector3 vTargetPoint = pTargetWaypoint == null ? DefaultTranslateAmount : pTargetWaypoint.position;

				float fStartTime = Time.time;

				while (true)
				{
					float fCurrentTime = (Time.time - fStartTime);
					fCurrentTime /= fTimeToMove;
					fCurrentTime = Mathf.Min(fCurrentTime, 1f);
					pTransformToMove.position = Vector3.Lerp(vTransformInitialPosition, vTargetPoint, fCurrentTime);
					// The object is turned each frame to face the fixed target point.
					if (LookAtTarget) pTransformToMove.LookAt(vTargetPoint);
					if (fCurrentTime == 1)
					{
						break;
					}
					yield return null;
				}
			}
			// Reached only after the move reaches fraction 1.
			dNotifySuccess("Reached waypoint!");
			yield break;
		}
	}
}
