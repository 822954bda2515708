// Stand-in for the NGUI plug-in: lays its children out on a grid of cellWidth x cellHeight cells,
// left to right then top to bottom (maxPerLine per line, 0 = one line), in the order GetChildList
// gives (sibling order, or sorted by name or position). It repositions at start and in the Update
// after repositionNow is set, then calls onReposition.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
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
		SortChildren(list, (int)sorting, onCustomSort);
		return list;
	}

	// As Sorting: 0 none (sibling order), 1 by name, 2 left to right, 3 top to bottom, 4 custom.
	public static void SortChildren(List<Transform> list, int iSorting, System.Comparison<Transform> custom)
	{
		switch (iSorting)
		{
			case 1: list.Sort((a, b) => string.Compare(a.name, b.name)); break;
			case 2: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
			case 3: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
			case 4: if (custom != null) list.Sort(custom); break;
		}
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
		List<Transform> list = GetChildList();
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float fDepth = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, fDepth)
				: new Vector3(cellWidth * y, -cellHeight * x, fDepth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null)
		{
			onReposition();
		}
	}
}
