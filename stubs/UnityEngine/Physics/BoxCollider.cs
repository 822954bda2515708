// Stand-in for the Unity engine: UnityEngine.BoxCollider (a box of size around center, in local space).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField]
		private Vector3 m_Center;
		[SerializeField]
		private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override Bounds ComputeBounds()
		{
			return WorldBox(m_Center, Abs(Vector3.Scale(transform.lossyScale, m_Size)) * 0.5f);
		}
	}
}
