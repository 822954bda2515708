// Stand-in for the Unity engine: UnityEngine.Sprite, a rectangle of a texture (its size gives the bounds).
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// Local bounds in world units: the rect size divided by pixelsPerUnit, centred by the pivot.
		public Bounds bounds
		{
			get
			{
				Vector3 vSize = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 vCenter = new Vector3(vSize.x * 0.5f - pivot.x / pixelsPerUnit, vSize.y * 0.5f - pivot.y / pixelsPerUnit, 0f);
				return new Bounds(vCenter, vSize);
			}
		}

		// pivot is given relative to the rect (0..1), as in Unity; the property reports it in pixels.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			Sprite pSprite = new Sprite();
			pSprite.texture = texture;
			pSprite.rect = rect;
			pSprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			pSprite.pixelsPerUnit = pixelsPerUnit;
			return pSprite;
		}
	}
}
