using UnityEngine;

/// <summary>
/// This is a specialized Sprite widget used for drawing filled sprited.
/// Filled sprites can be used for effects such as cooldown, fill all the way up, etc.
/// All of these can also be achieved by adding another sprite, enabling it and using a non-constant
/// fill method (Linear, for example), but a filled sprite can be used to conserve space and draw calls.
/// </summary>

[ExecuteInEditMode]
public class UIFilledSprite : UISprite
{
	/// <summary>
	/// Reading type always yields Filled, whatever value the base class holds.
	/// </summary>
	public override Type type { get { return Type.Filled; } }
}
