/*
 * Shows the two boot meshes while the boots power-up is present, hiding them on game reset and for
 * the duration of a dash.
 */
using UnityEngine;

public class BootsFX : ChargedPowerUpFX
{
    
    public GameObject leftMesh;
    public GameObject rightMesh;

	public Dash dash;
	
	protected override void Awake() 
	{
		base.Awake();
        GameCycle.OnGameReset += OnGameReset;

		dash.OnEnabled += OnDashEnabled;
		dash.OnDisabled += OnDashDisabled;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameCycle.OnGameReset -= OnGameReset;

		dash.OnEnabled -= OnDashEnabled;
		dash.OnDisabled -= OnDashDisabled;
    }

	void OnEnable()
	{
		ChangeState(true);
	}

    void OnGameReset()
    {
        ChangeState(false);
    }

    protected override void OnUsing(bool active)
    {

    }

	void OnDashEnabled()
	{
		ChangeState(false);
	}

	void OnDashDisabled()
	{
		// Shows the boots again after a dash only if the power-up is still enabled, so an expired
		// power-up stays hidden.
		if(this.powerUp.enabled)
			ChangeState(true);
	}


    void ChangeState(bool enable)
    {
        leftMesh.SetActive(enable);
        rightMesh.SetActive(enable);
    }
}
