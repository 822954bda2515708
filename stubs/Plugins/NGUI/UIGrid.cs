// Stand-in for the NGUI plug-in: lays its children out on a grid of cellWidth x cellHeight cells,
// left to right then top to bottom (maxPerLine per line, 0 = one line), in the order GetChildList
// gives (see UIChildLayout).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIChildLayout
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	protected override void Arrange(List<Transform> list)
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			float fDepth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, fDepth);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
