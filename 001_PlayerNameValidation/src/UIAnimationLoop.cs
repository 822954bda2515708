using UnityEngine;

/// <summary>
/// Simple UI animation loop component. Add this to any Unit game object to allow looping of rotating and scaling in UI.
/// Designed to be reusable and avoid additional allocation (GC).
/// </summary>
public class UIAnimationLoop : MonoBehaviour
{
	// ===========================================================
	// Inspector controls
	// ===========================================================

	[SerializeField,Header("Rotation"),Tooltip("(degrees) rotation per second")]
	protected float m_fRotationSpeed;

	protected Transform m_tTransform;

	[SerializeField,Header("Scale"),Tooltip("scaling animation. When 0.5, animates 100% → 50% → 100% in loop. Default = 1")]
	protected float m_fScale = 1f;

	[SerializeField,Tooltip("Total duration of scale animation loop.")]
	protected float m_fScaleDuration = 1f;

	// ===========================================================
	// Monobehaviours
	// ===========================================================
	
	protected void OnEnable()
	{
		RestartAnimation();
	}
	protected void OnDisable()
	{
		CancelAnimation();
	}
	/// <summary>
	/// OnValidate runs on inspector edits. In play mode the animation restarts so new values apply
	/// live.
	/// </summary>
	protected void OnValidate()
	{
		//update editor live
		if (Application.isPlaying && gameObject.activeInHierarchy)
		{
			CancelAnimation();
			RestartAnimation();
		}
	}

	// ===========================================================
	// Public Methods
	// ===========================================================

	public Transform GetTransform()
	{
		if (m_tTransform == null)
		{
			//cache the transform since it will be used quite a bit.
			m_tTransform = transform;
		}

		return (m_tTransform);
	}

	public void ResetTransformToDefault()
	{
		GetTransform().localScale = Vector3.one;
		GetTransform().localRotation = Quaternion.identity;
	}

	public void RestartAnimation()
	{
		// Resets first so rotation and scale start from identity, not from wherever a cancelled
		// animation stopped.
		ResetTransformToDefault();

		// A speed of 0 or a scale of 1 starts no animation.
		if (!Mathf.Approximately(m_fRotationSpeed, 0f))
		{
			StartRotation();
		}

		if (!Mathf.Approximately(m_fScale, 1f))
		{
			StartScale();
		}
	}

	public void CancelAnimation()
	{
		// Cancels every EZAnimator animation on this gameObject, including ones not started here.
		EZAnimator.instance.Cancel(gameObject);
	}

	// ===========================================================
	// Private Methods
	// ===========================================================

	protected void StartRotation()
	{
		//rotate in circles at the defined rotation speed
		Vector3 toEulerAngles = new Vector3(0f, 0f, m_fRotationSpeed); 

		// A negative duration makes it loop. With pingPong off, each second adds another
		// m_fRotationSpeed degrees about z instead of reversing.
		AnimateRotationEuler request = AnimateRotationEuler.Do(gameObject, 
		                                                       EZAnimation.ANIM_MODE.By, toEulerAngles, new EZAnimation.Interpolator(EZAnimation.linear), 
		                                                       -1, 0);
		request.pingPong = false;
	}

	protected void StartScale()
	{
		Vector3 vStartScale = Vector3.one;
		// The target scale:
		Vector3 vTargetScale = new Vector3(m_fScale, m_fScale, 1f);
		// Each direction takes half the total. For example, 1 second gives 0.5 seconds down to
		// m_fScale and 0.5 seconds back, with a 0.1-second minimum.
		float fScaleDuration = m_fScaleDuration * 0.5f;
		fScaleDuration = Mathf.Max(fScaleDuration, 0.1f); //have at least some speed

		AnimateScale request = AnimateScale.Do(gameObject, EZAnimation.ANIM_MODE.FromTo,
		                                       vStartScale, vTargetScale, new EZAnimation.Interpolator(EZAnimation.linear),
		                                       -fScaleDuration, 0);
	}
}
