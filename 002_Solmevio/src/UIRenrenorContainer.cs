using UnityEngine;

/// <summary>
/// Stacks its active children one after another along an axis (top to bottom, or left to right)
/// with spacing and padding, and lines each one up across the stack by its alignment. A child is
/// an IRenrenorContainerItem (another container, say) or a widget (centred, its own size). The
/// container is an item itself, so containers nest. Children are taken centred on their pivot.
/// </summary>
public class UIRenrenorContainer : MonoBehaviour, IRenrenorContainerItem
{
	#region Fields

	/// <summary>
	/// 0: children side by side along x; 1: stacked along y, the first at the top.
	/// </summary>
	[SerializeField]
	protected int m_iAxis = 1;

	[SerializeField]
	protected float m_fSpacing = 0f;

	/// <summary>
	/// Space kept at the start (left or top) and the end (right or bottom) of the stack.
	/// </summary>
	[SerializeField]
	protected float m_fPaddingStart = 0f;

	[SerializeField]
	protected float m_fPaddingEnd = 0f;

	/// <summary>
	/// How this container lines up inside a container above it, along x and along y.
	/// </summary>
	[SerializeField]
	protected ContainerAlignment.Alignment_Type[] m_vAlignment = new ContainerAlignment.Alignment_Type[0];

	#endregion
	#region IRenrenorContainerItem

	public ContainerAlignment.Alignment_Type GetAlignment(int axis)
	{
		return m_vAlignment != null && axis >= 0 && axis < m_vAlignment.Length ? m_vAlignment[axis] : ContainerAlignment.Alignment_Type.Center;
	}

	/// <summary>
	/// Lays the children out and gives the size they take, padding included: along the axis the
	/// sum of the children and the spacing between them, across it the widest child.
	/// </summary>
	public Vector3 GetSize()
	{
		int iAcross = 1 - m_iAxis;
		Transform tThis = transform;
		int iChildren = tThis.childCount;
		Vector3[] vSizes = new Vector3[iChildren];
		ContainerAlignment.Alignment_Type[] vAlignments = new ContainerAlignment.Alignment_Type[iChildren];
		bool[] vPlaced = new bool[iChildren];

		float fLength = m_fPaddingStart + m_fPaddingEnd;
		float fWidth = 0f;
		int iCount = 0;
		for (int i = 0; i < iChildren; i++)
		{
			vPlaced[i] = GetChild(tThis.GetChild(i), out vSizes[i], out vAlignments[i]);
			if (vPlaced[i])
			{
				fLength += vSizes[i][m_iAxis] + (iCount > 0 ? m_fSpacing : 0f);
				fWidth = Mathf.Max(fWidth, vSizes[i][iAcross]);
				iCount++;
			}
		}

		// Along y the stack runs downwards from the top edge, along x rightwards from the left.
		float fDirection = m_iAxis == 1 ? -1f : 1f;
		float fCursor = (m_fPaddingStart - fLength * 0.5f) * fDirection;
		for (int i = 0; i < iChildren; i++)
		{
			if (!vPlaced[i])
			{
				continue;
			}

			Transform tChild = tThis.GetChild(i);
			Vector3 vPosition = tChild.localPosition;
			vPosition[m_iAxis] = fCursor + vSizes[i][m_iAxis] * 0.5f * fDirection;
			float fFree = (fWidth - vSizes[i][iAcross]) * 0.5f;
			vPosition[iAcross] = vAlignments[i] == ContainerAlignment.Alignment_Type.Min ? -fFree
				: vAlignments[i] == ContainerAlignment.Alignment_Type.Max ? fFree : 0f;
			tChild.localPosition = vPosition;

			fCursor += (vSizes[i][m_iAxis] + m_fSpacing) * fDirection;
		}

		Vector3 vResult = Vector3.zero;
		vResult[m_iAxis] = fLength;
		vResult[iAcross] = fWidth;
		return vResult;
	}

	#endregion
	#region Private methods

	/// <summary>
	/// The size and the alignment across the stack of an active child that is an item or a widget.
	/// </summary>
	private bool GetChild(Transform tChild, out Vector3 vSize, out ContainerAlignment.Alignment_Type eAlignment)
	{
		vSize = Vector3.zero;
		eAlignment = ContainerAlignment.Alignment_Type.Center;
		if (!tChild.gameObject.activeSelf)
		{
			return false;
		}

		IRenrenorContainerItem pItem = tChild.GetComponent<IRenrenorContainerItem>();
		if (pItem != null)
		{
			vSize = pItem.GetSize();
			eAlignment = pItem.GetAlignment(1 - m_iAxis);
			return true;
		}

		UIWidget pWidget = tChild.GetComponent<UIWidget>();
		if (pWidget != null && pWidget.enabled)
		{
			vSize = new Vector3(pWidget.width, pWidget.height, 0f);
			return true;
		}

		return false;
	}

	#endregion
}
