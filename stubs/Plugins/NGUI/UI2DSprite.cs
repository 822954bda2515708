// Stand-in for the NGUI plug-in: a widget showing a Unity 2D sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] protected Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}
}
