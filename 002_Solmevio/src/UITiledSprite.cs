using UnityEngine;

/// <summary>
/// Widget class used for tiling sprites.
/// It's the same as a sliced sprite, but the resulting geometry is tiled instead of stretched.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Replaces the inherited Sliced, so type always reads Tiled here.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
