// Stand-in for the Unity engine: UnityEngine.Physics, minimal and real. Colliders are their world axis-aligned
// bounds. Each fixed step (Simulate, called by the frame loop) moves every non-kinematic Rigidbody by gravity, its
// forces and its velocity, one axis at a time, stopping it at solid colliders (a runner lands on a platform and
// slides along it); then sends OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter/Stay/Exit(Collision) to both
// objects. As in the engine, a pair needs a Rigidbody on one side, colliders of one body never meet, a pair of
// layers can be told to ignore each other, and a pair that ends because one side was destroyed, disabled or
// deactivated sends no Exit. Raycasts skip triggers unless queriesHitTriggers is set, and colliders that contain
// the ray's origin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		// Shapes closer than this touch (the engine's default contact offset); overlaps below kSkin are no overlap.
		private const float kContactOffset = 0.01f;
		private const float kSkin = 0.0001f;

		private static Vector3 s_vGravity = new Vector3(0f, -9.81f, 0f);
		private static readonly List<Collider> s_lColliders = new List<Collider>();
		private static readonly List<Rigidbody> s_lBodies = new List<Rigidbody>();
		private static readonly int[] s_aIgnoreLayers = new int[32];
		private static List<Pair> s_lTriggerPairs = new List<Pair>();
		private static List<Pair> s_lContactPairs = new List<Pair>();

		#region Types

		private sealed class Shape
		{
			public Collider m_pCollider;
			public Rigidbody m_pBody;
			public Bounds m_pBounds;
			public int m_iLayer;
		}

		private struct Pair
		{
			public long m_lKey;
			public Collider m_pA;
			public Collider m_pB;
		}

		#endregion

		#region Settings

		public static Vector3 gravity
		{
			get { return s_vGravity; }
			set { s_vGravity = value; }
		}

		public static bool queriesHitTriggers { get; set; }

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			IgnoreLayerCollision(layer1, layer2, true);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
			{
				throw new ArgumentException("layer numbers must be between 0 and 31");
			}
			if (ignore)
			{
				s_aIgnoreLayers[layer1] |= 1 << layer2;
				s_aIgnoreLayers[layer2] |= 1 << layer1;
			}
			else
			{
				s_aIgnoreLayers[layer1] &= ~(1 << layer2);
				s_aIgnoreLayers[layer2] &= ~(1 << layer1);
			}
		}

		#endregion

		#region Raycast

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit pHit;
			return Raycast(origin, direction, out pHit, maxDistance, layerMask);
		}

		// The nearest collider the ray enters within maxDistance.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			Vector3 vDirection = direction.normalized;
			if (vDirection.sqrMagnitude == 0f)
			{
				return false;
			}
			bool bFound = false;
			float fBest = maxDistance;
			for (int i = 0; i < s_lColliders.Count; i++)
			{
				Collider pCollider = s_lColliders[i];
				if (!pCollider.IsSimulated() || (pCollider.isTrigger && !queriesHitTriggers) || (layerMask & (1 << pCollider.gameObject.layer)) == 0)
				{
					continue;
				}
				float fDistance;
				Vector3 vNormal;
				if (RayBox(origin, vDirection, pCollider.ComputeBounds(), out fDistance, out vNormal) && fDistance <= fBest)
				{
					fBest = fDistance;
					hitInfo = new RaycastHit(origin + vDirection * fDistance, vNormal);
					bFound = true;
				}
			}
			return bFound;
		}

		// Slab test. A box that holds the origin is not hit.
		private static bool RayBox(Vector3 vOrigin, Vector3 vDirection, Bounds pBounds, out float fDistance, out Vector3 vNormal)
		{
			fDistance = 0f;
			vNormal = Vector3.zero;
			Vector3 vMin = pBounds.min, vMax = pBounds.max;
			float fNear = float.NegativeInfinity, fFar = float.PositiveInfinity;
			int iAxis = -1;
			for (int i = 0; i < 3; i++)
			{
				float fOrigin = vOrigin[i], fDir = vDirection[i];
				if (Math.Abs(fDir) < 1e-12f)
				{
					if (fOrigin < vMin[i] || fOrigin > vMax[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (vMin[i] - fOrigin) / fDir, t2 = (vMax[i] - fOrigin) / fDir;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				if (t1 > fNear)
				{
					fNear = t1;
					iAxis = i;
				}
				fFar = Math.Min(fFar, t2);
			}
			if (iAxis < 0 || fNear > fFar || fNear < 0f)
			{
				return false;
			}
			fDistance = fNear;
			vNormal[iAxis] = vDirection[iAxis] > 0f ? -1f : 1f;
			return true;
		}

		#endregion

		#region Simulation

		// Back to a fresh player: no shapes, no pairs, default gravity and layer matrix.
		internal static void Reset()
		{
			s_lColliders.Clear();
			s_lBodies.Clear();
			s_lTriggerPairs.Clear();
			s_lContactPairs.Clear();
			Array.Clear(s_aIgnoreLayers, 0, s_aIgnoreLayers.Length);
			s_vGravity = new Vector3(0f, -9.81f, 0f);
			queriesHitTriggers = false;
		}

		internal static void Register(Collider pCollider)
		{
			s_lColliders.Add(pCollider);
		}

		internal static void Register(Rigidbody pBody)
		{
			s_lBodies.Add(pBody);
		}

		private static bool LayersCollide(int iLayerA, int iLayerB)
		{
			return (s_aIgnoreLayers[iLayerA & 31] & (1 << (iLayerB & 31))) == 0;
		}

		// One fixed step of fDt seconds.
		internal static void Simulate(float fDt)
		{
			s_lColliders.RemoveAll(c => c == null);
			s_lBodies.RemoveAll(b => b == null);

			List<Shape> lShapes = CollectShapes();
			foreach (Rigidbody pBody in s_lBodies.ToArray())
			{
				if (!pBody.IsSimulated())
				{
					continue;
				}
				if (pBody.isKinematic)
				{
					pBody.ClearForces();
					continue;
				}
				pBody.Integrate(fDt, s_vGravity);
				MoveBody(pBody, fDt, lShapes);
			}

			// Bodies have moved, and scripts may have moved colliders by their transforms.
			lShapes = CollectShapes();
			List<Pair> lTriggers = new List<Pair>();
			List<Pair> lContacts = new List<Pair>();
			FindPairs(lShapes, lTriggers, lContacts);

			List<Pair> lOldTriggers = s_lTriggerPairs;
			s_lTriggerPairs = lTriggers;
			List<Pair> lOldContacts = s_lContactPairs;
			s_lContactPairs = lContacts;

			Dispatch(lOldTriggers, lTriggers, true);
			Dispatch(lOldContacts, lContacts, false);
		}

		private static List<Shape> CollectShapes()
		{
			List<Shape> lShapes = new List<Shape>();
			foreach (Collider pCollider in s_lColliders)
			{
				if (!pCollider.IsSimulated())
				{
					continue;
				}
				Shape pShape = new Shape();
				pShape.m_pCollider = pCollider;
				pShape.m_pBody = pCollider.attachedRigidbody;
				pShape.m_pBounds = pCollider.ComputeBounds();
				pShape.m_iLayer = pCollider.gameObject.layer;
				lShapes.Add(pShape);
			}
			return lShapes;
		}

		#region Moving bodies

		private static void MoveBody(Rigidbody pBody, float fDt, List<Shape> lShapes)
		{
			List<Shape> lOwn = new List<Shape>();
			List<Shape> lOthers = new List<Shape>();
			foreach (Shape pShape in lShapes)
			{
				if (pShape.m_pCollider.isTrigger)
				{
					continue;
				}
				if (ReferenceEquals(pShape.m_pBody, pBody))
				{
					lOwn.Add(pShape);
				}
				else
				{
					lOthers.Add(pShape);
				}
			}

			Vector3 vVelocity = pBody.velocity;
			Vector3 vMove = vVelocity * fDt;
			if (lOwn.Count == 0)
			{
				if (vMove.sqrMagnitude > 0f)
				{
					pBody.position = pBody.position + vMove;
				}
				return;
			}

			// Only colliders near the path this step can stop the body.
			Bounds pReach = lOwn[0].m_pBounds;
			foreach (Shape pShape in lOwn)
			{
				pReach.Encapsulate(pShape.m_pBounds);
			}
			pReach.Encapsulate(new Bounds(pReach.center + vMove, pReach.size));
			pReach.extents += new Vector3(kContactOffset, kContactOffset, kContactOffset);
			lOthers.RemoveAll(o => !Overlap(pReach, o.m_pBounds, 0f));

			// Bounds of the body's colliders, moved along as the body moves.
			Bounds[] aOwn = new Bounds[lOwn.Count];
			float fSmallest = float.PositiveInfinity;
			for (int i = 0; i < lOwn.Count; i++)
			{
				aOwn[i] = lOwn[i].m_pBounds;
				Vector3 vExtents = aOwn[i].extents;
				fSmallest = Math.Min(fSmallest, Math.Min(vExtents.x, Math.Min(vExtents.y, vExtents.z)));
			}

			// Small enough steps that a fast body does not pass through a thin platform.
			float fLargest = Math.Max(Math.Abs(vMove.x), Math.Max(Math.Abs(vMove.y), Math.Abs(vMove.z)));
			int iSteps = (int)Math.Ceiling(fLargest / Math.Max(fSmallest, 0.02f));
			iSteps = Math.Max(1, Math.Min(iSteps, 16));

			Vector3 vOffset = Vector3.zero;
			for (int iStep = 0; iStep < iSteps; iStep++)
			{
				// Vertical first, so a body lands before it slides.
				MoveAxis(1, vVelocity.y * fDt / iSteps, ref vVelocity, ref vOffset, lOwn, aOwn, lOthers);
				MoveAxis(0, vVelocity.x * fDt / iSteps, ref vVelocity, ref vOffset, lOwn, aOwn, lOthers);
				MoveAxis(2, vVelocity.z * fDt / iSteps, ref vVelocity, ref vOffset, lOwn, aOwn, lOthers);
			}
			Depenetrate(ref vVelocity, ref vOffset, lOwn, aOwn, lOthers);
			// Bodies moved later in this step meet this one where it now is.
			for (int i = 0; i < lOwn.Count; i++)
			{
				lOwn[i].m_pBounds = aOwn[i];
			}

			pBody.velocity = vVelocity;
			if (vOffset.sqrMagnitude > 0f)
			{
				pBody.position = pBody.position + vOffset;
			}
		}

		// Moves the body fDelta along one axis; if that runs it into a solid collider it stops against it.
		private static void MoveAxis(int iAxis, float fDelta, ref Vector3 vVelocity, ref Vector3 vOffset, List<Shape> lOwn, Bounds[] aOwn, List<Shape> lOthers)
		{
			if (fDelta == 0f)
			{
				return;
			}
			Shift(aOwn, iAxis, fDelta);
			vOffset[iAxis] += fDelta;

			bool bBlocked = false;
			float fCorrection = 0f;
			for (int i = 0; i < aOwn.Length; i++)
			{
				foreach (Shape pOther in lOthers)
				{
					if (!LayersCollide(lOwn[i].m_iLayer, pOther.m_iLayer) || !Overlap(aOwn[i], pOther.m_pBounds, kSkin))
					{
						continue;
					}
					float fOwnMin = aOwn[i].min[iAxis], fOwnMax = aOwn[i].max[iAxis];
					float fOtherMin = pOther.m_pBounds.min[iAxis], fOtherMax = pOther.m_pBounds.max[iAxis];
					// Only an overlap this move made is resolved here; older ones are left to Depenetrate.
					if (fDelta > 0f && fOwnMax - fDelta <= fOtherMin + kSkin)
					{
						float fPush = fOtherMin - fOwnMax;
						fCorrection = bBlocked ? Math.Min(fCorrection, fPush) : fPush;
						bBlocked = true;
					}
					else if (fDelta < 0f && fOwnMin - fDelta >= fOtherMax - kSkin)
					{
						float fPush = fOtherMax - fOwnMin;
						fCorrection = bBlocked ? Math.Max(fCorrection, fPush) : fPush;
						bBlocked = true;
					}
				}
			}
			if (bBlocked)
			{
				Shift(aOwn, iAxis, fCorrection);
				vOffset[iAxis] += fCorrection;
				vVelocity[iAxis] = 0f;
			}
		}

		// Pushes the body out of colliders it still overlaps (ones that moved into it), along the axis of least
		// penetration, and stops its motion into them.
		private static void Depenetrate(ref Vector3 vVelocity, ref Vector3 vOffset, List<Shape> lOwn, Bounds[] aOwn, List<Shape> lOthers)
		{
			for (int iPass = 0; iPass < 4; iPass++)
			{
				bool bMoved = false;
				for (int i = 0; i < aOwn.Length; i++)
				{
					foreach (Shape pOther in lOthers)
					{
						if (!LayersCollide(lOwn[i].m_iLayer, pOther.m_iLayer) || !Overlap(aOwn[i], pOther.m_pBounds, kSkin))
						{
							continue;
						}
						int iAxis = 0;
						float fPush = float.PositiveInfinity;
						for (int a = 0; a < 3; a++)
						{
							float fUp = pOther.m_pBounds.max[a] - aOwn[i].min[a];
							float fDown = pOther.m_pBounds.min[a] - aOwn[i].max[a];
							float fCandidate = fUp < -fDown ? fUp : fDown;
							if (Math.Abs(fCandidate) < Math.Abs(fPush))
							{
								fPush = fCandidate;
								iAxis = a;
							}
						}
						Shift(aOwn, iAxis, fPush);
						vOffset[iAxis] += fPush;
						if (fPush > 0f && vVelocity[iAxis] < 0f || fPush < 0f && vVelocity[iAxis] > 0f)
						{
							vVelocity[iAxis] = 0f;
						}
						bMoved = true;
					}
				}
				if (!bMoved)
				{
					return;
				}
			}
		}

		private static void Shift(Bounds[] aBounds, int iAxis, float fDelta)
		{
			for (int i = 0; i < aBounds.Length; i++)
			{
				Vector3 vCenter = aBounds[i].center;
				vCenter[iAxis] += fDelta;
				aBounds[i].center = vCenter;
			}
		}

		// True when the boxes overlap by more than fMargin on every axis (a negative margin widens them).
		private static bool Overlap(Bounds a, Bounds b, float fMargin)
		{
			Vector3 aMin = a.min, aMax = a.max, bMin = b.min, bMax = b.max;
			return aMin.x < bMax.x - fMargin && aMax.x > bMin.x + fMargin
				&& aMin.y < bMax.y - fMargin && aMax.y > bMin.y + fMargin
				&& aMin.z < bMax.z - fMargin && aMax.z > bMin.z + fMargin;
		}

		#endregion

		#region Events

		// Trigger pairs overlap; contact pairs are solid colliders touching, one side a non-kinematic body.
		// Sweeps the shapes in order of their left edge, so only neighbours along x are compared.
		private static void FindPairs(List<Shape> lShapes, List<Pair> lTriggers, List<Pair> lContacts)
		{
			Shape[] aSorted = lShapes.ToArray();
			float[] aKeys = new float[aSorted.Length];
			for (int i = 0; i < aSorted.Length; i++)
			{
				aKeys[i] = aSorted[i].m_pBounds.min.x;
			}
			Array.Sort(aKeys, aSorted);
			for (int i = 0; i < aSorted.Length; i++)
			{
				Shape a = aSorted[i];
				float fReach = a.m_pBounds.max.x + kContactOffset;
				for (int j = i + 1; j < aSorted.Length && aKeys[j] <= fReach; j++)
				{
					Shape b = aSorted[j];
					if (a.m_pBody == null && b.m_pBody == null || ReferenceEquals(a.m_pBody, b.m_pBody) || !LayersCollide(a.m_iLayer, b.m_iLayer))
					{
						continue;
					}
					bool bTrigger = a.m_pCollider.isTrigger || b.m_pCollider.isTrigger;
					if (!bTrigger && IsStill(a.m_pBody) && IsStill(b.m_pBody))
					{
						continue;
					}
					if (Overlap(a.m_pBounds, b.m_pBounds, bTrigger ? 0f : -kContactOffset))
					{
						(bTrigger ? lTriggers : lContacts).Add(MakePair(a.m_pCollider, b.m_pCollider));
					}
				}
			}
		}

		// No body, or a kinematic one: two of these make no collision.
		private static bool IsStill(Rigidbody pBody)
		{
			return pBody == null || pBody.isKinematic;
		}

		private static Pair MakePair(Collider a, Collider b)
		{
			int iA = a.GetInstanceID(), iB = b.GetInstanceID();
			Pair pPair = new Pair();
			if (iA <= iB)
			{
				pPair.m_pA = a;
				pPair.m_pB = b;
				pPair.m_lKey = ((long)iA << 32) | (uint)iB;
			}
			else
			{
				pPair.m_pA = b;
				pPair.m_pB = a;
				pPair.m_lKey = ((long)iB << 32) | (uint)iA;
			}
			return pPair;
		}

		private static void Dispatch(List<Pair> lOld, List<Pair> lNew, bool bTrigger)
		{
			string sPrefix = bTrigger ? "OnTrigger" : "OnCollision";
			HashSet<long> setOld = new HashSet<long>();
			foreach (Pair pPair in lOld)
			{
				setOld.Add(pPair.m_lKey);
			}
			HashSet<long> setNew = new HashSet<long>();
			foreach (Pair pPair in lNew)
			{
				setNew.Add(pPair.m_lKey);
				Send(pPair, sPrefix + (setOld.Contains(pPair.m_lKey) ? "Stay" : "Enter"), bTrigger);
			}
			foreach (Pair pPair in lOld)
			{
				// A side that was destroyed, disabled or deactivated ends the pair without an Exit.
				if (!setNew.Contains(pPair.m_lKey) && pPair.m_pA.IsSimulated() && pPair.m_pB.IsSimulated())
				{
					Send(pPair, sPrefix + "Exit", bTrigger);
				}
			}
		}

		private static void Send(Pair pPair, string sMethod, bool bTrigger)
		{
			if (bTrigger)
			{
				Notify(pPair.m_pA, sMethod, pPair.m_pB);
				Notify(pPair.m_pB, sMethod, pPair.m_pA);
				return;
			}
			Notify(pPair.m_pA, sMethod, new Collision(pPair.m_pB));
			Notify(pPair.m_pB, sMethod, new Collision(pPair.m_pA));
		}

		// To the collider's object and, when the body sits on a parent, to the body's object too.
		private static void Notify(Collider pCollider, string sMethod, object pArgument)
		{
			if (!pCollider.IsSimulated())
			{
				return;
			}
			GameObject pObject = pCollider.gameObject;
			SendTo(pObject, sMethod, pArgument);
			Rigidbody pBody = pCollider.attachedRigidbody;
			if (pBody != null && !ReferenceEquals(pBody.gameObject, pObject))
			{
				SendTo(pBody.gameObject, sMethod, pArgument);
			}
		}

		private static void SendTo(GameObject pObject, string sMethod, object pArgument)
		{
			try
			{
				pObject.SendMessage(sMethod, pArgument, SendMessageOptions.DontRequireReceiver);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		#endregion

		#endregion
	}
}
