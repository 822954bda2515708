using UnityEngine;

/// <summary>
/// Shows the trail and colour cycling while invincible, stays hidden during a dash and follows the
/// current character's material.
/// </summary>
public class InvincibilityFX : PowerUpFX
{
	public PlayerMesh playerMesh;
	public GameObject trailRenderer;
	public PingPongColor colorChanger;
	public Dash dash;

	protected override void Awake()
	{
		base.Awake();

		playerMesh.OnSelectMesh += OnSelectMesh;
		dash.OnEnabled += OnDashEnabled;
		dash.OnDisabled += OnDashDisabled;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		playerMesh.OnSelectMesh -= OnSelectMesh;
		dash.OnEnabled -= OnDashEnabled;
		dash.OnDisabled -= OnDashDisabled;
	}

	void OnEnable()
	{
		trailRenderer.gameObject.active = true;
		colorChanger.gameObject.active = true;
	}

	void OnDisable()
	{
		if(trailRenderer)trailRenderer.gameObject.active = false;
		if (colorChanger) colorChanger.gameObject.active = false;
	}

	void OnSelectMesh(GameObject charMesh)
	{
		// Characters without a skinned renderer keep the previous material on the colour changer.
		if (charMesh != null &&charMesh.GetComponentInChildren<SkinnedMeshRenderer>() != null)
		{
			colorChanger.material = charMesh.GetComponentInChildren<SkinnedMeshRenderer>().material;
		}
	}

	//this powerUp has an unique behaviour when using dash. We need to check the enabled script also when the dash powerup state changes
	void OnDashEnabled()
	{
		//ignore powerup enabler to avoid FX being shown during a dash
		enabled = false;
	}

	void OnDashDisabled()
	{
		//restore OnEnable/OnDisable since the dash powerup has deactivated
		if (powerUp.enabled)
			enabled = true;
	}
}
