// Stand-in for the NGUI plug-in: lays its children out like a table, each cell as big as the
// widgets inside the child (plus padding): left to right, columns per line (0 = one line), lines
// going down. Order and repositionNow as in UIChildLayout.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIChildLayout
{
	public int columns = 0;
	public Vector2 padding = Vector2.zero;

	protected override void Arrange(List<Transform> children)
	{
		int iCount = children.Count;
		int iPerLine = columns > 0 ? columns : Mathf.Max(1, iCount);
		int iLines = iCount == 0 ? 0 : (iCount + iPerLine - 1) / iPerLine;

		Bounds[] cells = new Bounds[iCount];
		float[] colWidth = new float[iPerLine];
		float[] lineHeight = new float[iLines];
		for (int i = 0; i < iCount; ++i)
		{
			Transform t = children[i];
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, t);
			Vector3 scale = t.localScale;
			b.SetMinMax(Vector3.Scale(b.min, scale), Vector3.Scale(b.max, scale));
			cells[i] = b;
			colWidth[i % iPerLine] = Mathf.Max(colWidth[i % iPerLine], b.size.x);
			lineHeight[i / iPerLine] = Mathf.Max(lineHeight[i / iPerLine], b.size.y);
		}

		float fY = 0f;
		for (int line = 0; line < iLines; ++line)
		{
			float fX = 0f;
			for (int col = 0; col < iPerLine; ++col)
			{
				int i = line * iPerLine + col;
				if (i >= iCount)
				{
					break;
				}
				Transform t = children[i];
				Bounds b = cells[i];
				Vector3 pos = t.localPosition;
				pos.x = fX + padding.x + b.extents.x - b.center.x;
				pos.y = -fY - padding.y - b.extents.y - b.center.y;
				t.localPosition = pos;
				fX += colWidth[col] + padding.x * 2f;
			}
			fY += lineHeight[line] + padding.y * 2f;
		}
	}
}
