// Stand-in for the NGUI plug-in: a progress bar holding a value in [0, 1] (snapped to
// numberOfSteps when that is above 1). A change of the value runs onChange with
// UIProgressBar.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public int numberOfSteps = 0;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
			{
				return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			}
			return mValue;
		}
		set
		{
			Set(value, true);
		}
	}

	protected void Set(float fInput, bool notify)
	{
		float fValue = Mathf.Clamp01(fInput);
		if (mValue == fValue)
		{
			return;
		}
		float fBefore = value;
		mValue = fValue;
		if (fBefore == value || !notify || current != null)
		{
			return;
		}
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = null;
		}
	}
}
