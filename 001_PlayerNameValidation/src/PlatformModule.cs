/*
 * Inspector data: a floor type plus continuity and theme flags.
 */
using UnityEngine;

public class PlatformModule : MonoBehaviour
{
	[Header("Settings")]
	public Platform.Floor FloorType;

	public bool m_IsContinuous;
	public bool m_IsTheme = true;
}
