/*
 * Shows the headphone mesh while the power-up is active, with particles only while its charged
 * effect is in use, and hides everything for the length of a dash.
 */
using UnityEngine;

public class HeadphoneFX : ChargedPowerUpFX
{
	public GameObject particles;
	public GameObject mesh;
	public Dash dash;

	protected override void Awake()
	{
		base.Awake();

		dash.OnEnabled += OnDashEnabled;
		dash.OnDisabled += OnDashDisabled;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		dash.OnEnabled -= OnDashEnabled;
		dash.OnDisabled -= OnDashDisabled;
	}

	void OnEnable()
	{
		particles.SetActive((powerUp as ChargedPowerUp).UsingEffect);
		mesh.SetActive(true);
	}

	void OnDisable()
	{
		if (particles) particles.SetActive(false);
		if (mesh) mesh.SetActive(false);
	}

	protected override void OnUsing(bool active)
	{
		particles.SetActive(active);
	}

	private void OnDashEnabled()
	{
		enabled = false;
	}

	private void OnDashDisabled()
	{
		// After a dash the FX comes back only if the power-up itself is still enabled.
		enabled = powerUp.enabled;
	}
}
