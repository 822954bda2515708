// Stand-in for the Unity engine: UnityEngine.UI.Dropdown; captionText is the Text that shows the chosen option.
namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[SerializeField]
		private Text m_CaptionText;

		public Text captionText
		{
			get { return m_CaptionText; }
			set { m_CaptionText = value; }
		}
	}
}
