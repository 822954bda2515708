/*
 * Counts a UILabel's number up from an old value to a new one in a coroutine. Update sets the
 * range, shows the start and clears Done, then Animate or Skip brings the label to the target.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LabelAnimation : IAnimation
{
	public UILabel label;

	private int oldValue;

	private int newValue;

	public IAnimation Update(int oldValue, int newValue)
	{
		this.oldValue = oldValue;
		this.newValue = newValue;
		this.label.text = oldValue.ToString();
		this.done = false;
		return this;
	}

	public override IEnumerator Animate()
	{
		int currentValue = this.oldValue;
		// The step comes from integer division and is at least 1. Going from 0 to 500 over 2
		// seconds gives 500 / 2 * 0.02 = 5, so there are 100 ticks of 0.02 s.
		int increment = Mathf.Max((int)((this.newValue - this.oldValue) / this.updateSeconds * this.delta), 1);
		while (currentValue < this.newValue)
		{
			currentValue += increment;
			this.label.text = currentValue.ToString();
			yield return new WaitForSeconds(this.delta);
		}
		// Overshoot from the last step is replaced by the exact target, and a new value not above
		// the old one is shown at once.
		if (currentValue >= this.newValue)
		{
			this.label.text = this.newValue.ToString();
		}
		this.done = true;
		yield break;
	}

	public override void Skip()
	{
		this.label.text = this.newValue.ToString();
		this.done = true;
	}
}
