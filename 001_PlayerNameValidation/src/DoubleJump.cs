using UnityEngine;
using System;

/// <summary>
/// The Double Jump upgrade: while on, the runner may use as many jumps before landing as the
/// activation value (2 once bought); switched off, one jump again.
/// </summary>
public class DoubleJump : PowerUpBehaviour
{
	#region Members
	public MoveController moveController;
	#endregion

	#region Activation
	public override void Activate(float fValue, float fTime, Action<PowerUpBehaviour> pOnFinishEvt = null)
	{
		base.Activate(fValue, fTime, pOnFinishEvt);
		moveController.JumpCount = Mathf.Max(1, (int)fValue);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		moveController.JumpCount = 1;
	}
	#endregion
}
