// Stand-in for the NGUI plug-in: a text field. Its value shows on its label (the default text
// while it is empty); a changed value runs onChange and Submit runs onSubmit, each with
// UIInput.current set to it. Text is typed by setting value (there is no keyboard).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public int characterLimit = 0;
	public bool selectAllTextOnFocus = true;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	protected string mDefaultText = "";
	protected int mSelectionStart = 0;
	protected int mSelectionEnd = 0;
	bool mDoInit = true;

	public string defaultText
	{
		get
		{
			if (mDoInit)
			{
				Init();
			}
			return mDefaultText;
		}
		set
		{
			if (mDoInit)
			{
				Init();
			}
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			if (mDoInit)
			{
				Init();
			}
			return mValue;
		}
		set
		{
			Set(value, true);
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
			{
				selection = this;
				if (selectAllTextOnFocus)
				{
					mSelectionStart = 0;
					mSelectionEnd = mValue.Length;
				}
			}
			else if (selection == this)
			{
				selection = null;
			}
		}
	}

	public int selectionStart
	{
		get { return mSelectionStart; }
		set { mSelectionStart = Mathf.Clamp(value, 0, mValue.Length); }
	}

	public int selectionEnd
	{
		get { return mSelectionEnd; }
		set { mSelectionEnd = Mathf.Clamp(value, 0, mValue.Length); }
	}

	public void RemoveFocus()
	{
		isSelected = false;
	}

	protected void Init()
	{
		mDoInit = false;
		if (mValue == null)
		{
			mValue = "";
		}
		// The label's text at start is the hint shown while the field is empty.
		if (label != null && string.IsNullOrEmpty(mDefaultText))
		{
			mDefaultText = label.text;
		}
		UpdateLabel();
	}

	protected void Set(string sValue, bool notify)
	{
		if (mDoInit)
		{
			Init();
		}
		sValue = sValue ?? "";
		if (characterLimit > 0 && sValue.Length > characterLimit)
		{
			sValue = sValue.Substring(0, characterLimit);
		}
		if (mValue == sValue)
		{
			return;
		}
		mValue = sValue;
		mSelectionStart = Mathf.Min(mSelectionStart, mValue.Length);
		mSelectionEnd = Mathf.Min(mSelectionEnd, mValue.Length);
		UpdateLabel();
		if (notify)
		{
			ExecuteOnChange();
		}
	}

	protected void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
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

	public void Submit()
	{
		if (current == null && gameObject.activeInHierarchy)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onSubmit);
			}
			finally
			{
				current = null;
			}
		}
	}

	public void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}

	protected virtual void OnDisable()
	{
		RemoveFocus();
	}
}
