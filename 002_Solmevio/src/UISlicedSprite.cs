using UnityEngine;

/// <summary>
/// Sprite that can have a configurable border.
/// It's like a 2D version of NGUI's panel: has 9 configurable slices.
/// </summary>

[ExecuteInEditMode]
public class UISlicedSprite : UISprite
{
	/// <summary>
	/// Reading type always yields Sliced for this widget.
	/// </summary>
	public override Type type { get { return Type.Sliced; } }
}
