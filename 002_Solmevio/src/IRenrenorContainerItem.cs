/*
 * An item a container can lay out: its GameObject, its size, and its alignment on each
 * integer-indexed axis.
 */
using UnityEngine;
public interface IRenrenorContainerItem
{
	GameObject gameObject
	{
		get;
	}
	ContainerAlignment.Alignment_Type GetAlignment(int axis);
	Vector3 GetSize();
}
