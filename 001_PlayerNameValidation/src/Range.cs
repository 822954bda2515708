using System;

/// <summary>
/// A pair of bounds edited in the inspector (jump heights, speeds, distances, alpha). Declared in the
/// global namespace so it is used in place of System.Range.
/// </summary>
[Serializable]
public struct Range
{
	public float min;
	public float max;

	public Range(float fMin, float fMax)
	{
		min = fMin;
		max = fMax;
	}
}
