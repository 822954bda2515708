// Stand-in for the NGUI plug-in: a drop-down list of items. Choosing (setting value) runs
// onChange with UIPopupList.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mSelectedItem;

	bool mExecuting;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
			{
				return;
			}
			mSelectedItem = value;
			if (mSelectedItem != null && !mExecuting)
			{
				mExecuting = true;
				UIPopupList before = current;
				current = this;
				try
				{
					EventDelegate.Execute(onChange);
				}
				finally
				{
					current = before;
					mExecuting = false;
				}
			}
		}
	}
}
