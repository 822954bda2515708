// Stand-in for the NGUI plug-in: tweens the local scale from one value to another.
using UnityEngine;

public class TweenScale : TweenValue<Vector3>
{
	public TweenScale()
	{
		from = Vector3.one;
		to = Vector3.one;
	}

	public override Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}
}
