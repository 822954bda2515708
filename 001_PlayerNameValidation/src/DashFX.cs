/*
 * While enabled, shows the comet object and hides the player mesh; disabling reverses both.
 */
using UnityEngine;

public class DashFX : PowerUpFX
{
	public GameObject comet;
	public PlayerMesh playerMesh;

	void OnEnable()
	{
		comet.SetActive(true);
		playerMesh.Visible = false;
	}

	void OnDisable()
	{
		comet.SetActive(false);
		playerMesh.Visible = true;
	}
}
