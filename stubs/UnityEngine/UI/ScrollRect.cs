// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect; content is the RectTransform that scrolls.
namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour
	{
		[SerializeField]
		private RectTransform m_Content;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}
	}
}
