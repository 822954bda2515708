// Stand-in for the Unity engine: UnityEngine.Input, fed by the Host instead of a device.
// The Host sets the device state at any time with SetKey, SetMouseButton, SetMousePosition and SetTouch;
// the frame loop calls BeginFrame at the start of every frame, which takes that state for the frame and
// computes the Down/Up edges against the previous frame and the touch phase (Began, Moved, Stationary, Ended).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private const int MOUSE_BUTTONS = 3;

		private static readonly HashSet<KeyCode> s_pHostKeys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_pKeys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_pPreviousKeys = new HashSet<KeyCode>();

		private static readonly bool[] s_pHostMouse = new bool[MOUSE_BUTTONS];
		private static readonly bool[] s_pMouse = new bool[MOUSE_BUTTONS];
		private static readonly bool[] s_pPreviousMouse = new bool[MOUSE_BUTTONS];
		private static Vector3 s_vHostMousePosition;

		private static bool s_bHostTouchDown;
		private static Vector2 s_vHostTouchPosition;
		private static bool s_bTouchDown;
		private static Vector2 s_vTouchPosition;
		private static Touch[] s_pTouches = new Touch[0];

		#region Host feed

		// Holds (true) or releases (false) a key from the next frame on.
		public static void SetKey(KeyCode eKey, bool bDown)
		{
			if (bDown)
				s_pHostKeys.Add(eKey);
			else
				s_pHostKeys.Remove(eKey);
		}

		// Holds or releases mouse button 0 (left), 1 (right) or 2 (middle) from the next frame on.
		public static void SetMouseButton(int iButton, bool bDown)
		{
			s_pHostMouse[iButton] = bDown;
		}

		// Moves the mouse pointer (screen pixels, origin bottom left).
		public static void SetMousePosition(Vector3 vPosition)
		{
			s_vHostMousePosition = vPosition;
		}

		// Puts one finger (fingerId 0) on the screen at vPosition, moves it, or lifts it (bDown false).
		public static void SetTouch(bool bDown, Vector2 vPosition)
		{
			s_bHostTouchDown = bDown;
			s_vHostTouchPosition = vPosition;
		}

		internal static void BeginFrame()
		{
			HashSet<KeyCode> pSwap = s_pPreviousKeys;
			s_pPreviousKeys = s_pKeys;
			s_pKeys = pSwap;
			s_pKeys.Clear();
			s_pKeys.UnionWith(s_pHostKeys);

			for (int i = 0; i < MOUSE_BUTTONS; i++)
			{
				s_pPreviousMouse[i] = s_pMouse[i];
				s_pMouse[i] = s_pHostMouse[i];
			}
			mousePosition = s_vHostMousePosition;

			bool bWasDown = s_bTouchDown;
			Vector2 vPrevious = s_vTouchPosition;
			s_bTouchDown = s_bHostTouchDown;
			s_vTouchPosition = s_bTouchDown ? s_vHostTouchPosition : vPrevious;

			if (s_bTouchDown && !bWasDown)
				s_pTouches = new Touch[] { new Touch(0, s_vTouchPosition, Vector2.zero, TouchPhase.Began) };
			else if (s_bTouchDown)
			{
				Vector2 vDelta = new Vector2(s_vTouchPosition.x - vPrevious.x, s_vTouchPosition.y - vPrevious.y);
				TouchPhase ePhase = (vDelta.x != 0f || vDelta.y != 0f) ? TouchPhase.Moved : TouchPhase.Stationary;
				s_pTouches = new Touch[] { new Touch(0, s_vTouchPosition, vDelta, ePhase) };
			}
			else if (bWasDown)
				s_pTouches = new Touch[] { new Touch(0, s_vTouchPosition, Vector2.zero, TouchPhase.Ended) };
			else if (s_pTouches.Length > 0)
				s_pTouches = new Touch[0];
		}

		internal static void Reset()
		{
			s_pHostKeys.Clear();
			s_pKeys.Clear();
			s_pPreviousKeys.Clear();
			for (int i = 0; i < MOUSE_BUTTONS; i++)
				s_pHostMouse[i] = s_pMouse[i] = s_pPreviousMouse[i] = false;
			s_vHostMousePosition = Vector3.zero;
			mousePosition = Vector3.zero;
			s_bHostTouchDown = s_bTouchDown = false;
			s_pTouches = new Touch[0];
		}

		#endregion

		public static Vector3 mousePosition { get; private set; }

		public static int touchCount
		{
			get { return s_pTouches.Length; }
		}

		// A copy, as in Unity: changing it does not change the input.
		public static Touch[] touches
		{
			get { return (Touch[])s_pTouches.Clone(); }
		}

		public static DeviceOrientation deviceOrientation
		{
			get { return DeviceOrientation.Unknown; }
		}

		public static Touch GetTouch(int index)
		{
			return s_pTouches[index];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_pKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_pKeys.Contains(key) && !s_pPreviousKeys.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !s_pKeys.Contains(key) && s_pPreviousKeys.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_pMouse[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_pMouse[button] && !s_pPreviousMouse[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return !s_pMouse[button] && s_pPreviousMouse[button];
		}
	}
}
