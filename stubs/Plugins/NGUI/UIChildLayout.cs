// Stand-in for the NGUI plug-in: the common part of UIGrid and UITable, which lay out their
// children. GetChildList gives the children (inactive ones only when hideInactive is off) in sibling
// order or sorted by name or position; it repositions at start and in the Update after
// repositionNow is set, then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIChildLayout : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom
	}

	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	protected bool mReposition = false;

	public bool repositionNow
	{
		set
		{
			if (value)
			{
				mReposition = true;
				enabled = true;
			}
		}
	}

	public List<Transform> GetChildList()
	{
		Transform t = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		switch (sorting)
		{
			case Sorting.Alphabetic: list.Sort((a, b) => string.Compare(a.name, b.name)); break;
			case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
			case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
			case Sorting.Custom: if (onCustomSort != null) list.Sort(onCustomSort); break;
		}
		return list;
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition)
		{
			Reposition();
		}
		enabled = false;
	}

	public virtual void Reposition()
	{
		mReposition = false;
		Arrange(GetChildList());
		if (onReposition != null)
		{
			onReposition();
		}
	}

	// Places the children, in the order given.
	protected abstract void Arrange(List<Transform> list);
}
