/*
 * Grants one extra jump while its charge is in use, and takes it back when the effect stops.
 */
using UnityEngine;
using System;

public class Boots : ChargedPowerUp {
	public MoveController moveController;
	protected override void  ActiveEffect(bool active)
	{
        GetComponent<Collider>().enabled = active;
		if (active) {
            // Kept between 1 and the number of configured jumps, so repeated toggles stay inside
            // that range.
            moveController.JumpCount = Mathf.Min(moveController.jumps.Count, ++moveController.JumpCount);
        }
		else {
            moveController.JumpCount = Mathf.Max(1, --moveController.JumpCount);
		}
	}
	
}
