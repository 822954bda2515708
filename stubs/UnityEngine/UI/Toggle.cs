// Stand-in for the Unity engine: UnityEngine.UI.Toggle (keeps its on/off state).
namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		[SerializeField]
		private bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set { m_IsOn = value; }
		}
	}
}
