// Stand-in for the Unity engine: UnityEngine.Texture (size only; no pixels are kept or drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		protected int m_iWidth;
		protected int m_iHeight;

		public virtual int width
		{
			get { return m_iWidth; }
			set { m_iWidth = value; }
		}

		public virtual int height
		{
			get { return m_iHeight; }
			set { m_iHeight = value; }
		}
	}
}
