// Stand-in for the Unity engine: UnityEngine.UI.InputField (keeps the typed text).
namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}
	}
}
