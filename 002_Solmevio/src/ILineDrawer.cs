/*
 * Maps a distance along a line to a Vector3 position.
 */
using UnityEngine;
public interface ILineDrawer
{
	Vector3 GetPositionAtDistance(float fDistance);
}
