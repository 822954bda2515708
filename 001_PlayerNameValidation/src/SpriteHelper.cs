using UnityEngine;

public static class SpriteHelper
{
	/// <summary>
	/// Gets the bound in children.
	/// </summary>
	/// <returns>The bound in children.</returns>
	/// <param name="pGameObject">P game object.</param>
	public static Bounds GetBoundInChildren( GameObject pGameObject )
	{
		// Includes inactive children. At least one SpriteRenderer is required, or aSprites[0]
		// throws.
		SpriteRenderer[] aSprites = pGameObject.GetComponentsInChildren<SpriteRenderer>( true );
		Bounds pBound = aSprites[ 0 ].bounds;
		for( int i=1; i<aSprites.Length; i++ )
		{
			pBound.Encapsulate( aSprites[ i ].bounds );
		}

		return pBound;
	}

	/// <summary>
	/// Maxs the position.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="pSprite">P sprite.</param>
	public static Vector3 MaxPos( this SpriteRenderer pSprite )
	{
		return pSprite.bounds.max;
	}

	/// <summary>
	/// Mins the position.
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="pSprite">P sprite.</param>
	public static Vector3 MinPos( this SpriteRenderer pSprite )
	{
		return pSprite.bounds.min;
	}

	/// <summary>
	/// Sets the position x begin.
	/// The given position X will be the renderer's bound position of the min position X.
	/// </summary>
	/// <param name="pSprite">P sprite.</param>
	/// <param name="vNewPos">V new position.</param>
	public static void SetPositionXBegin(this SpriteRenderer pSprite, Vector3 vNewPos)
	{
		// Only x is shifted. The y and z of vNewPos are applied unchanged.
		float fMinX = pSprite.transform.position.x - pSprite.MinPos().x;
		vNewPos.x += fMinX;

		pSprite.transform.position = vNewPos;
	}

	/// <summary>
	/// Sets the position x end.
	/// The given position X will be the renderer's bound position of the max position X.
	/// </summary>
	/// <param name="pSprite">P sprite.</param>
	/// <param name="vNewPos">V new position.</param>
	public static void SetPositionXEnd(this SpriteRenderer pSprite, Vector3 vNewPos)
	{
		// Adds the offset from the max bound x to the transform x.
		float fMaxX = pSprite.transform.position.x - pSprite.MaxPos().x;
		vNewPos.x += fMaxX;

		pSprite.transform.position = vNewPos;
	}
}
