using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solmevio.CoroutineTrees.Nodes.CameraControls
{
    /// <summary>
    /// This node can be used to shake a camera given a certain duration and intensity.
    /// Camera will be fully functional while executing.
    /// <para>Gets its parameters from whatever is inside the CoroutineTreeContext in the keys described below:</para>
    /// <list type="bullet">
    ///     <listheader><para>Inputs:</para></listheader>
    ///         <item><description>CAMERA_TO_SHAKE_KEY: Camera that should shake. Defaults to main Camera if not set.</description></item>
    ///         <item><description>SHAKE_DURATION_KEY: Duration, in seconds, that the shake will be executed.</description></item>
    ///         <item><description>SHAKE_INTENSITY_KEY: Intensity in which the camera will shake.</description></item>
    /// </list>
    /// </summary>
    public class CameraShakeNode : BaseCoroutineNode 
    {
        #region ContextVariableKeys
        protected const string CAMERA_TO_SHAKE_KEY            = @"CameraShake:TargetCamera";
        protected const string SHAKE_DURATION_KEY             = @"CameraShake:ShakeDuration";
		protected const string SHAKE_INTENSITY_KEY            = @"CameraShake:ShakeIntensity";
        #endregion

        #region SerializedVariables
        /// <summary>
        /// The default camera to serve as main camera.
        /// </summary>
        [Header("Camera Shake Properties")]
		[SerializeField]       
		protected Camera        DefautCamera;         
		/// <summary>
        /// Default shake duration, in seconds.
        /// </summary>
        [SerializeField]       
		protected float         DefaultShakeDuration; 
		/// <summary>
        /// Default shake intensity
        /// </summary>
        [SerializeField]       
        protected float         DefaultShakeIntensity;
		#endregion

		#region AcceptedTypes
        protected static readonly List<Type> CAMERA_TO_SHAKE_TYPES = new List<Type>(new Type[] { typeof(Camera) });
        protected static readonly List<Type> SHAKE_DURATION_TYPES = new List<Type>(new Type[] { typeof(float) });
        protected static readonly List<Type> SHAKE_INTENSITY_TYPES = new List<Type>(new Type[] { typeof(int), typeof(float) });
		#endregion

		#region InputOutputDefinitions
		//inputs
		public override string[] InputContextVariables
		{
			get
			{
				return new string[] {
					CAMERA_TO_SHAKE_KEY,
					SHAKE_DURATION_KEY,
					SHAKE_INTENSITY_KEY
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
                return "Performs a camera shake on the given with the given amount of intensity for a given amount of seconds.";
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

		protected override IEnumerator ExecuteStep (CoroutineTreeContext pContext, Action<string> dNotifySuccess, Action<string> dNotifyFailure)
		{
            Camera pCameraToShake = null;
            float fShakeDuration = 0f;
            float fShakeIntensity = 0f;

            // A context camera may be found on the object, its children or its parent; if none is
            // given, DefautCamera is used, then Camera.main.
            string sCameraToShakeValidationResult = ValidateInContext(pContext, CAMERA_TO_SHAKE_KEY, CAMERA_TO_SHAKE_TYPES, true, true, true);

            if (string.IsNullOrEmpty(sCameraToShakeValidationResult))
            {
                pCameraToShake = ExtractFromContext<Camera>(pContext, CAMERA_TO_SHAKE_KEY, true, true);
            }
            else if (DefautCamera == null)
            {
                pCameraToShake = Camera.main;
            }
            else
            {
                pCameraToShake = DefautCamera;
            }

            // Duration and intensity are optional; a missing or mistyped value falls back to the
            // serialized default.
            string sShakeDurationValidationResult = ValidateInContext(pContext, SHAKE_DURATION_KEY, SHAKE_DURATION_TYPES, false, false, false);

            if (string.IsNullOrEmpty(sShakeDurationValidationResult))
            {
                fShakeDuration = ExtractFromContext<float>(pContext, SHAKE_DURATION_KEY, false, false);
            }
            else
            {
                fShakeDuration = DefaultShakeDuration;
            }

            // An int or a float is accepted for intensity; either is converted to float below.
            string sShakeIntensityValidationResult = ValidateInContext(pContext, SHAKE_INTENSITY_KEY, SHAKE_INTENSITY_TYPES, false, false, false);

            if (string.IsNullOrEmpty(sShakeIntensityValidationResult))
            {
                fShakeIntensity = Convert.ToSingle(ExtractFromContext<object>(pContext, SHAKE_INTENSITY_KEY, false, false));
            }
            else
            {
                fShakeIntensity = DefaultShakeIntensity;
            }

			// The step completes only after the whole shake has run and the position is restored.
			yield return StartCoroutine(PerformShake(pCameraToShake, fShakeDuration, fShakeIntensity));

            dNotifySuccess(string.Format("Shook camera {0}", pCameraToShake.name));
		}

		/// <summary>
		/// Performs the shake.
		/// </summary>
		/// <returns>The animation.</returns>
		/// <param name="pCameraToShake">Camera to shake.</param>
		/// <param name="fDuration">Shake duration.</param>
		/// <param name="fIntensity">Shake intensity.</param>
		protected IEnumerator PerformShake(Camera pCameraToShake, float fDuration, float fIntensity)
		{
			// The start position is captured once and every offset is applied to it, so offsets
			// never accumulate across frames.
			float 	fElapsed 		= 	0.0f;
			Vector3 originalCamPos 	= 	pCameraToShake.transform.position;
			
			// A duration of zero or less skips the loop, leaving the camera unmoved.
			while (fElapsed < fDuration) 
			{
				fElapsed += Time.deltaTime;	
			
				float percentComplete = fElapsed / fDuration;			
				// Full strength for the first 75% of the duration, then a linear fade to zero: at
				// 87.5% the damper is 0.5, at 100% it is 0.
				float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
			
				// map value to [-1,1]
				float x = UnityEngine.Random.value * 2.0f - 1.0f;
				float y = UnityEngine.Random.value * 2.0f - 1.0f;
				x *= fIntensity * damper;
				y *= fIntensity * damper;
			
				// Only x and y are offset; z stays fixed so the camera's depth does not change.
				pCameraToShake.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
			
				yield return null;
			}
			
			// Restores the exact start position, which overwrites any movement made to the camera
			// during the shake.
			pCameraToShake.transform.position = originalCamPos;
		}
        #endregion
    }
}
