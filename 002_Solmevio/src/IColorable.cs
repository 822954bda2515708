/*
 * Exposes a settable Color, plus a separate method that sets only its alpha component.
 */
using UnityEngine;
public interface IColorable
{
	Color Color
	{
		get;
		set;
	}
	void SetColorAlpha(float a);
}
