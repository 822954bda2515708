// Stand-in for the Unity engine: UnityEngine.SpriteRenderer. Its bounds are the sprite's, placed by
// the transform (position and lossy scale).
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private bool m_FlipX;
		[SerializeField]
		private bool m_FlipY;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public bool flipX
		{
			get { return m_FlipX; }
			set { m_FlipX = value; }
		}

		public bool flipY
		{
			get { return m_FlipY; }
			set { m_FlipY = value; }
		}

		public override Bounds bounds
		{
			get
			{
				if (m_Sprite == null)
					return base.bounds;

				Bounds pLocal = m_Sprite.bounds;
				Vector3 vScale = transform.lossyScale;
				Vector3 vCenter = pLocal.center;
				vCenter = new Vector3((m_FlipX ? -vCenter.x : vCenter.x) * vScale.x, (m_FlipY ? -vCenter.y : vCenter.y) * vScale.y, 0f);
				Vector3 vSize = pLocal.size;
				// Rotation is ignored for the size here; Unity's world-space axis-aligned bounds
				// grow to enclose a rotated sprite.
				vSize = new Vector3(Mathf.Abs(vSize.x * vScale.x), Mathf.Abs(vSize.y * vScale.y), 0f);
				return new Bounds(transform.position + transform.rotation * vCenter, vSize);
			}
		}
	}
}
