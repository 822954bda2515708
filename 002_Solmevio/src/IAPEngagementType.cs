/*
 * Four engagement modes for in-app purchases. NONE is 0, so it is the enum's default value.
 */
using UnityEngine;
public enum IAPEngagementType
{
	NONE,
	OVERLAY,
	END_CARD,
	AUTOMATIC
}
