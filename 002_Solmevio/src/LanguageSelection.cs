using UnityEngine;

/// <summary>
/// Very simple example script that just sets the specified label's text to the selected value.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;
	
	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		
		// With no known languages, the list keeps its existing items but still gets the change
		// handler.
		if (Localization.knownLanguages != null)
		{
			mList.items.Clear();
			for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
				mList.items.Add(Localization.knownLanguages[i]);
			mList.value = Localization.language;
		}
		
		EventDelegate.Add(mList.onChange, OnChange);
	}

	void OnChange ()
	{
		// current is the list that raised this change.
		Localization.language = UIPopupList.current.value;
	}
}
