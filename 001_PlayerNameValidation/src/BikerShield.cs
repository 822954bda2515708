/*
 * Turns the player into a bike character while the power-up is active. The bike absorbs one hit
 * and gives a brief invulnerability. It ends when the player takes damage, or when the player
 * falls far enough below the end of the current platform. Activate swaps the mesh, runs a short
 * slow-motion freeze and sets IgnoreOneHit; Deactivate restores the first character. Both exits
 * raise OnLoseBike with the matching reason, and a fall also relaunches the player upward.
 */
using UnityEngine;
using System;
using System.Collections;

public class BikerShield : PowerUpBehaviour {
	public enum LoseReason {
		HitObstacle,
		FellInRole
	}
	
	public CharacterName ChangeToChar = CharacterName.Char_2;
	public float m_DeathPlatformPositionYOffset = 5;
	public float m_DeathJumpForce = 20;
	
	public static event Action<LoseReason> OnLoseBike;
	private PlayerMesh m_pPlayerMesh;
	public PlayerMesh PMesh {
		get {
			if (m_pPlayerMesh == null) {
				m_pPlayerMesh = GameManager.Player.PlayerMesh;
			}
			return m_pPlayerMesh;
		}
	}
	
	protected override void Awake() {
		base.Awake();
		GameManager.Player.Health.OnDamage += Health_OnDamage;
	}
		
	
	
	public void Update() {
		if (ShouldLeaveFromBike()) {
			Deactivate();
			GameManager.Player.Rigidbody.velocity = Vector3.zero;
			GameManager.Player.Rigidbody.AddForce(new Vector3(0, m_DeathJumpForce, 0), ForceMode.Impulse);
			GameManager.Player.MoveController.ResetJumpIdx();
			if (OnLoseBike != null) {
				OnLoseBike(LoseReason.FellInRole);
			}		
		}
	}
	
	
	
	
	public override void Activate (float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null) {
		// A second activation while already on the bike is ignored, so the mesh swap and freeze
		// coroutine do not stack.
		if (IsEnabled) {
			return;
		}
		
		base.Activate(fValue, fTime, pOnFinishEvt);
		PMesh.SetCharacter(ChangeToChar);
		StartCoroutine(ChangeAnimation());
		GameManager.Player.Health.IgnoreOneHit = true;
		GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, 0, 2);
	}
	
	
	public override void Deactivate() {
		base.Deactivate();
		PMesh.SetCharacter(CharacterName.Char_1);
		GameManager.Player.Health.IgnoreOneHit = false;
		GameManager.Player.PowerUpsController.UseCheatedPowerup(PowerUpName.Invulnerability, 0, 2);
	}
	
	
	private bool ShouldLeaveFromBike() {
		// Example: a platform ending at y=10 with offset 5 gives a threshold of 5, so the bike is
		// lost once the body drops below y=5.
		float fYPos = GameManager.Player.CurrentPlatform.WorldEnd().y - m_DeathPlatformPositionYOffset;
		return GameManager.Player.Rigidbody.position.y < fYPos;
	}
	
	
	private IEnumerator ChangeAnimation() {
		FXManager.PlaySound(m_SoundFxName, m_LoopSound, true);
		Time.timeScale = 0.5f;
		float fTime = Time.time;
		// Time.time is scaled, so at timeScale 0.5 this 0.5 s wait takes about one real second.
		// Gravity, velocity and movement input are reset on every physics step so the player hangs
		// in place meanwhile.
		while (Time.time - fTime < 0.5f) {
			GameManager.Player.Rigidbody.useGravity = false;
			GameManager.Player.Rigidbody.velocity = Vector3.zero;
			GameManager.Player.MoveController.enabled = false;
			yield return new WaitForFixedUpdate();
		}
		GameManager.Player.MoveController.enabled = true;
		GameManager.Player.Rigidbody.useGravity = true;
		Time.timeScale = 1f;
	}
	
	
	
	/// <summary>
	/// Subscribed in Awake, but it only acts while the power-up is enabled, so damage taken without
	/// the bike does nothing here.
	/// </summary>
	private void Health_OnDamage() {
		if (IsEnabled) {
			Deactivate();
			if (OnLoseBike != null) {
				OnLoseBike(LoseReason.HitObstacle);
			}
		}
	}
}
