// Stand-in for the Unity engine: UnityEngine.Transform (the hierarchy, and a local pose composed through the
// parents into world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_pParent;
		internal readonly List<Transform> m_lChildren = new List<Transform>();
		internal Vector3 m_vLocalPosition = Vector3.zero;
		internal Quaternion m_qLocalRotation = Quaternion.identity;
		internal Vector3 m_vLocalScale = Vector3.one;

		internal Transform()
		{
		}

		#region Hierarchy

		public Transform parent
		{
			get { return m_pParent; }
			set { SetParent(value, true); }
		}

		public int childCount
		{
			get { return m_lChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_lChildren.Count)
				throw new UnityException("Transform child out of bounds");
			return m_lChildren[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Transform pNewParent = parent;
			if (pNewParent == m_pParent)
				return;
			for (Transform pCheck = pNewParent; pCheck != null; pCheck = pCheck.m_pParent)
			{
				if (pCheck == this)
				{
					Debug.LogError("Cannot make a Transform the child of itself or of one of its children.");
					return;
				}
			}

			Vector3 vPosition = position;
			Quaternion qRotation = rotation;
			Vector3 vScale = lossyScale;
			GameObject pOldRoot = m_pGameObject.Root();

			if (m_pParent != null)
				m_pParent.m_lChildren.Remove(this);
			m_pParent = pNewParent;
			if (pNewParent != null)
				pNewParent.m_lChildren.Add(this);
			else
			{
				// A new root stays in the scene (or asset) its old root was in.
				m_pGameObject.m_pScene = pOldRoot.m_pScene;
				m_pGameObject.m_bAsset = pOldRoot.m_bAsset;
			}

			if (worldPositionStays)
			{
				position = vPosition;
				rotation = qRotation;
				Vector3 vParentScale = pNewParent == null ? Vector3.one : pNewParent.lossyScale;
				m_vLocalScale = new Vector3(Divide(vScale.x, vParentScale.x), Divide(vScale.y, vParentScale.y), Divide(vScale.z, vParentScale.z));
			}
			EngineLoop.SyncTree(m_pGameObject);
		}

		public void DetachChildren()
		{
			foreach (Transform pChild in m_lChildren.ToArray())
				pChild.SetParent(null, true);
		}

		public Transform Find(string n)
		{
			if (n == null)
				return null;
			Transform pCurrent = this;
			foreach (string sPart in n.Split('/'))
			{
				Transform pFound = null;
				foreach (Transform pChild in pCurrent.m_lChildren)
				{
					if (pChild.m_pGameObject.name == sPart)
					{
						pFound = pChild;
						break;
					}
				}
				if (pFound == null)
					return null;
				pCurrent = pFound;
			}
			return pCurrent;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform pCheck = this; pCheck != null; pCheck = pCheck.m_pParent)
			{
				if (pCheck == parent)
					return true;
			}
			return false;
		}

		public void SetSiblingIndex(int index)
		{
			// A root Transform keeps its place here, because this stub does nothing when there is
			// no parent, unlike Unity, which reorders a root object among its scene's root
			// objects.
			if (m_pParent == null)
				return;
			List<Transform> lSiblings = m_pParent.m_lChildren;
			lSiblings.Remove(this);
			lSiblings.Insert(Mathf.Clamp(index, 0, lSiblings.Count), this);
		}

		// Walks the children by index, as Unity's enumerator does (a child removed meanwhile is skipped).
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_lChildren.Count; i++)
				yield return m_lChildren[i];
		}

		#endregion

		#region Pose

		public Vector3 localPosition
		{
			get { return m_vLocalPosition; }
			set { m_vLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_qLocalRotation; }
			set { m_qLocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_vLocalScale; }
			set { m_vLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_qLocalRotation.eulerAngles; }
			set { m_qLocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_pParent == null ? m_vLocalPosition : m_pParent.TransformPoint(m_vLocalPosition); }
			set { m_vLocalPosition = m_pParent == null ? value : m_pParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_pParent == null ? m_qLocalRotation : m_pParent.rotation * m_qLocalRotation; }
			set { m_qLocalRotation = m_pParent == null ? value : Quaternion.Inverse(m_pParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// The world scale, ignoring the skew that rotated non-uniform parents give (as Unity's is approximate).
		public Vector3 lossyScale
		{
			get
			{
				if (m_pParent == null)
					return m_vLocalScale;
				Vector3 vParent = m_pParent.lossyScale;
				return new Vector3(vParent.x * m_vLocalScale.x, vParent.y * m_vLocalScale.y, vParent.z * m_vLocalScale.z);
			}
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 vLocal = m_vLocalPosition + m_qLocalRotation * Scale(position, m_vLocalScale);
			return m_pParent == null ? vLocal : m_pParent.TransformPoint(vLocal);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 vInParent = m_pParent == null ? position : m_pParent.InverseTransformPoint(position);
			return Unscale(Quaternion.Inverse(m_qLocalRotation) * (vInParent - m_vLocalPosition), m_vLocalScale);
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			Vector3 vLocal = m_qLocalRotation * Scale(vector, m_vLocalScale);
			return m_pParent == null ? vLocal : m_pParent.TransformVector(vLocal);
		}

		public Vector3 InverseTransformVector(Vector3 vector)
		{
			Vector3 vInParent = m_pParent == null ? vector : m_pParent.InverseTransformVector(vector);
			return Unscale(Quaternion.Inverse(m_qLocalRotation) * vInParent, m_vLocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_qLocalRotation = m_qLocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 vDirection = worldPosition - position;
			if (vDirection.sqrMagnitude > 1e-10f)
				rotation = Quaternion.LookRotation(vDirection, worldUp);
		}

		private static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static Vector3 Unscale(Vector3 a, Vector3 b)
		{
			return new Vector3(Divide(a.x, b.x), Divide(a.y, b.y), Divide(a.z, b.z));
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		#endregion
	}
}
