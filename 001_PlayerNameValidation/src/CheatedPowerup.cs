/*
 * Debug keyboard shortcuts, read each frame. Digit keys 0 to 4, on the main row or the keypad,
 * fire a cheated powerup through the player's powerup controller. Plus, minus and keypad multiply
 * change the global time scale.
 */
using UnityEngine;

public class CheatedPowerup : MonoBehaviour 
{
	#region Methods

	/**
	 * Called every frame to update
	 *
	 */
	void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
		{
			GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.SuperStart, 500);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
		{
			GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, duration: 10);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
		{
			GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.Magnetic, multiplier: 10, duration: 10);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
		{
			GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.DoubleJump, 2);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
		{
			GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.DoubleCoins, 2, 10);
		}

		// Each press moves Time.timeScale by 0.1 with no clamp, so from 1.0 five minus presses
		// give 0.5. Keypad multiply restores normal speed of 1.
		if(Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus)) {
			Time.timeScale += 0.1f;
		}
		if(Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus)) {
			Time.timeScale -= 0.1f;	
		}
		if(Input.GetKeyDown(KeyCode.KeypadMultiply)) {
			Time.timeScale = 1f;	
		}

	}

	#endregion Methods
}
