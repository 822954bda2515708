// Stand-in for the Unity engine: UnityEngine.UI.Graphic, the base of drawn uGUI elements (draws nothing).
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField]
		private Color m_Color = Color.white;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}
	}
}
