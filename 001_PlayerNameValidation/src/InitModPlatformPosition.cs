/*
 * A start platform that hides its player marker and moves the player onto that marker. After the
 * base creation logic has run, it also spawns a BikerShield powerup near the platform's end, but
 * only when that powerup is unlocked.
 */
using UnityEngine;
using Solmevio.Patterns;
using System;
using Solmevio.Trigger;

public class InitModPlatformPosition : PlatformPosition
{
    public GameObject PlayerPositionGO;
    private Transform PlayerPositionTransform;
    public Transform PlayerPositionTransform1
    {
        get
        {
            // Caches the marker's transform on first use; PlayerPositionGO must be assigned before
            // this is read.
            if (PlayerPositionTransform == null)
            {
                PlayerPositionTransform = PlayerPositionGO.transform;
            }
            return PlayerPositionTransform;
        }
    }

    public static Action OnStartTriggerEnter;

    /// <summary>
    /// Replaces the base Start. The marker only serves as a position reference, so it is hidden
    /// here, but its transform is still read later.
    /// </summary>
    public override void Start()
    {
        PlayerPositionGO.SetActive(false);
    }

    public override void SetPlayerPosition(Transform pPlayer)
    {
        pPlayer.position = PlayerPositionTransform1.position;
    }

    public void OnStartTrigger()
    {
        if (OnStartTriggerEnter != null)
        {
            OnStartTriggerEnter.Invoke();
        }
    }

	public override void Created( Platform.Floor eFloor , bool bHasChanged , bool bRestarted = false)	{
		// Runs first so the floor matching eFloor has been activated before GetCurrentFloor
		// searches for an active floor.
		base.Created (eFloor, bHasChanged , bRestarted);

        PowerupDataManager.PowerupItem biekerShield = PowerupDataManager.Instance.GetPowerupByName(PowerUpName.BikerShield);
        if (biekerShield.Unlocked)
        {
            PlatformInteractionObject powerup = GetCurrentFloor().platformInteraction.Create("Powerup" + PowerUpName.BikerShield, new PickupData(), 0);
            if (powerup != null)
            {
                // Example: an end at (100, 0, 0) gives (95, 1.5, 0), and the z is then replaced by
                // the player's z. This overrides the position that Create chose.
                Vector3 pos = WorldEnd() + new Vector3(-5, 1.5f, 0);
                pos.z = GameManager.Player.Transform.position.z;
                powerup.cachedTransform.position = pos;
            }
        }
    }
}
