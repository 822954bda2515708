// Stand-in for the Unity engine: UnityEngine.Camera. Renders nothing; converts between screen and world
// points with its transform (position, rotation), projection (perspective or orthographic) and the
// screen size, and tells renderers whether their bounds are in view.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const string MAIN_CAMERA_TAG = "MainCamera";

		private static readonly List<Camera> s_pCameras = new List<Camera>();

		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public Camera()
		{
			s_pCameras.Add(this);
		}

		// The first enabled camera tagged "MainCamera"; when none is tagged, the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera pFirst = null;
				foreach (Camera pCamera in ActiveCameras())
				{
					if (pCamera.CompareTag(MAIN_CAMERA_TAG))
						return pCamera;
					if (pFirst == null)
						pFirst = pCamera;
				}
				return pFirst;
			}
		}

		public static Camera[] allCameras
		{
			get { return ActiveCameras().ToArray(); }
		}

		public int pixelWidth
		{
			get { return Screen.width; }
		}

		public int pixelHeight
		{
			get { return Screen.height; }
		}

		public float aspect
		{
			get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
		}

		// position.z is the distance in front of the camera, as in Unity.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float fHalfHeight = HalfHeightAt(position.z);
			float fX = (position.x / pixelWidth * 2f - 1f) * fHalfHeight * aspect;
			float fY = (position.y / pixelHeight * 2f - 1f) * fHalfHeight;
			return transform.position + transform.rotation * new Vector3(fX, fY, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 vLocal = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float fHalfHeight = HalfHeightAt(vLocal.z);
			if (fHalfHeight == 0f)
				return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, vLocal.z);

			float fX = (vLocal.x / (fHalfHeight * aspect) + 1f) * 0.5f * pixelWidth;
			float fY = (vLocal.y / fHalfHeight + 1f) * 0.5f * pixelHeight;
			return new Vector3(fX, fY, vLocal.z);
		}

		internal static bool AnySees(Bounds pBounds)
		{
			foreach (Camera pCamera in ActiveCameras())
			{
				if (pCamera.Sees(pBounds))
					return true;
			}
			return false;
		}

		// True when the screen rectangle spanned by the bounds' corners in front of the camera overlaps the screen.
		private bool Sees(Bounds pBounds)
		{
			Vector3 vMin = pBounds.min;
			Vector3 vMax = pBounds.max;
			float fLeft = float.MaxValue, fRight = float.MinValue, fBottom = float.MaxValue, fTop = float.MinValue;
			bool bInFront = false;
			for (int i = 0; i < 8; i++)
			{
				Vector3 vCorner = new Vector3((i & 1) == 0 ? vMin.x : vMax.x, (i & 2) == 0 ? vMin.y : vMax.y, (i & 4) == 0 ? vMin.z : vMax.z);
				Vector3 vScreen = WorldToScreenPoint(vCorner);
				if (vScreen.z < nearClipPlane || vScreen.z > farClipPlane)
					continue;

				bInFront = true;
				fLeft = Mathf.Min(fLeft, vScreen.x);
				fRight = Mathf.Max(fRight, vScreen.x);
				fBottom = Mathf.Min(fBottom, vScreen.y);
				fTop = Mathf.Max(fTop, vScreen.y);
			}
			return bInFront && fRight >= 0f && fLeft <= pixelWidth && fTop >= 0f && fBottom <= pixelHeight;
		}

		private float HalfHeightAt(float fDistance)
		{
			return orthographic ? orthographicSize : fDistance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		private static List<Camera> ActiveCameras()
		{
			s_pCameras.RemoveAll(pCamera => pCamera == null);
			return s_pCameras.FindAll(pCamera => pCamera.enabled && pCamera.gameObject.activeInHierarchy);
		}
	}
}
