// Stand-in for the NGUI plug-in: tweens the local position (or the world position) from one
// point to another.
using UnityEngine;

public class TweenPosition : TweenValue<Vector3>
{
	public bool worldSpace = false;

	public override Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace)
			{
				transform.position = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
