// Stand-in for the Unity engine: UnityEngine.UI.Text, a uGUI label (keeps its text, draws nothing).
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
