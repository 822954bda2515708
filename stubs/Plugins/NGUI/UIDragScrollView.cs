// Stand-in for the NGUI plug-in: put on an item of a scroll view, it finds the scroll view above it
// (nothing here sends it NGUI's OnPress/OnDrag messages, so it passes none on).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null)
		{
			scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		}
	}
}
