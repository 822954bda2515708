// Stand-in for the Unity engine: UnityEngine.Collider (a shape seen by Physics as its world axis-aligned bounds).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		[SerializeField]
		private bool m_bEnabled = true;
		[SerializeField]
		private bool m_bIsTrigger;

		protected Collider()
		{
			Physics.Register(this);
		}

		public bool enabled
		{
			get { return m_bEnabled; }
			set { m_bEnabled = value; }
		}

		public bool isTrigger
		{
			get { return m_bIsTrigger; }
			set { m_bIsTrigger = value; }
		}

		// The Rigidbody on this object or the nearest parent with one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform pTransform = transform; pTransform != null; pTransform = pTransform.parent)
				{
					Rigidbody pBody = pTransform.gameObject.GetComponent<Rigidbody>();
					if (pBody != null)
					{
						return pBody;
					}
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get { return ComputeBounds(); }
		}

		internal abstract Bounds ComputeBounds();

		// In the physics step: alive, enabled and on an active object in a scene.
		internal bool IsSimulated()
		{
			return this != null && m_bEnabled && gameObject.activeInHierarchy;
		}

		// World bounds of a local box: vCenter is in local space, vHalfExtents already carry the scale.
		protected Bounds WorldBox(Vector3 vCenter, Vector3 vHalfExtents)
		{
			Transform pTransform = transform;
			Quaternion qRotation = pTransform.rotation;
			Vector3 vWorldCenter = pTransform.position + qRotation * Vector3.Scale(pTransform.lossyScale, vCenter);
			Vector3 vAxisX = qRotation * Vector3.right, vAxisY = qRotation * Vector3.up, vAxisZ = qRotation * Vector3.forward;
			Vector3 vExtents = new Vector3(
				Math.Abs(vAxisX.x) * vHalfExtents.x + Math.Abs(vAxisY.x) * vHalfExtents.y + Math.Abs(vAxisZ.x) * vHalfExtents.z,
				Math.Abs(vAxisX.y) * vHalfExtents.x + Math.Abs(vAxisY.y) * vHalfExtents.y + Math.Abs(vAxisZ.y) * vHalfExtents.z,
				Math.Abs(vAxisX.z) * vHalfExtents.x + Math.Abs(vAxisY.z) * vHalfExtents.y + Math.Abs(vAxisZ.z) * vHalfExtents.z);
			return new Bounds(vWorldCenter, vExtents * 2f);
		}

		protected static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}
	}
}
