// Stand-in for the Unity engine: UnityEngine.UI.Image, a uGUI sprite (keeps its sprite, draws nothing).
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}
}
