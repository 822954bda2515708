// Stand-in for the Unity engine: UnityEngine.AnimationClip. It animates nothing; it has a name and a
// length in seconds. Unity computes the length from the clip's curves; here the Host sets it.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		[SerializeField]
		private float m_Length;

		public float length
		{
			get { return m_Length; }
			set { m_Length = value; }
		}
	}
}
