// Stand-in for a scene's trigger wiring (the event a trigger volume calls in the inspector): when the
// runner's body enters this trigger, the message is sent to this object and the objects above it,
// e.g. InitModPlatformPosition.OnStartTrigger or FinishModPlatformPosition.OnEnterFinishTrigger.
using UnityEngine;

public class TriggerMessage : MonoBehaviour
{
	public string m_sMessage;

	private void OnTriggerEnter(Collider pOther)
	{
		RunnerPlayer pPlayer = pOther.GetComponentInParent<RunnerPlayer>();
		if (pPlayer != null && pOther == pPlayer.CapsCollider)
		{
			SendMessageUpwards(m_sMessage, null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
