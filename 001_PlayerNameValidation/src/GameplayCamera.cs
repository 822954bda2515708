using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// The gameplay camera: follows the player at offset, the player's position as seen from the
/// camera (so offset.z is the camera's distance to the player's plane). It keeps x locked on the
/// player and eases toward the player's height; other scripts disable it to move the camera
/// themselves.
/// </summary>
public class GameplayCamera : SingletonComponent<GameplayCamera>
{
	#region Members
	public Vector3 offset = new Vector3(-4f, -2f, 10f);
	/// <summary>Share of the height difference caught up per second.</summary>
	public float m_FollowHeightSpeed = 5f;

	private Camera m_pCamera;
	private Transform m_pCachedTransform;
	#endregion

	#region Properties
	public Camera Camera
	{
		get
		{
			if (m_pCamera == null)
			{
				m_pCamera = GetComponent<Camera>();
			}
			return m_pCamera;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (m_pCachedTransform == null)
			{
				m_pCachedTransform = transform;
			}
			return m_pCachedTransform;
		}
	}
	#endregion

	private void LateUpdate()
	{
		RunnerPlayer pPlayer = GameManager.Player;
		if (pPlayer == null)
		{
			return;
		}

		Vector3 vTarget = pPlayer.Transform.position - offset;
		Vector3 vPosition = cachedTransform.position;
		vPosition.x = vTarget.x;
		vPosition.y = Mathf.Lerp(vPosition.y, vTarget.y, Mathf.Clamp01(m_FollowHeightSpeed * Time.deltaTime));
		vPosition.z = vTarget.z;
		cachedTransform.position = vPosition;
	}
}
