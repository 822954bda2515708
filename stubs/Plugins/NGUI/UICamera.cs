// Stand-in for the NGUI plug-in: the UI's input tracker. The first enabled UICamera follows the
// engine stand-in's touches and mouse each frame (positions, press, total drag). There is no UI
// geometry to hit, so what a touch is over is fallThrough (nothing, unless set); taps on controls
// reach them through their EventDelegates instead. isOverUI is true while a touch, the mouse or the
// controller is on an object under a UIRoot.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
	}

	public static List<UICamera> list = new List<UICamera>();

	public static GameObject fallThrough;
	public static MouseOrTouch currentTouch;
	public static MouseOrTouch controller = new MouseOrTouch();
	public static MouseOrTouch[] mMouse = new MouseOrTouch[] { new MouseOrTouch(), new MouseOrTouch(), new MouseOrTouch() };
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
	public static Vector3 lastWorldPosition = Vector3.zero;

	static readonly Dictionary<int, MouseOrTouch> mTouchIds = new Dictionary<int, MouseOrTouch>();

	public bool useMouse = true;
	public bool useTouch = true;

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
			{
				mCam = GetComponent<Camera>();
			}
			return mCam;
		}
	}

	public static bool isOverUI
	{
		get
		{
			if (currentTouch != null)
			{
				return IsUIObject(currentTouch.current);
			}
			for (int i = 0; i < activeTouches.Count; ++i)
			{
				if (IsUIObject(activeTouches[i].pressed))
				{
					return true;
				}
			}
			return IsUIObject(mMouse[0].current) || IsUIObject(controller.pressed);
		}
	}

	static bool IsUIObject(GameObject go)
	{
		return go != null && go != fallThrough && NGUITools.FindInParents<UIRoot>(go) != null;
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Update()
	{
		if (list.Count == 0 || list[0] != this)
		{
			return;
		}
		if (useTouch)
		{
			ProcessTouches();
		}
		if (useMouse)
		{
			ProcessMouse();
		}
	}

	void ProcessTouches()
	{
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			MouseOrTouch t;
			bool bBegan = !mTouchIds.TryGetValue(touch.fingerId, out t) || touch.phase == TouchPhase.Began;
			if (t == null)
			{
				t = new MouseOrTouch();
				mTouchIds[touch.fingerId] = t;
				activeTouches.Add(t);
			}
			if (bBegan)
			{
				t.delta = Vector2.zero;
				t.totalDelta = Vector2.zero;
				t.pos = touch.position;
				t.current = fallThrough;
				t.pressed = t.current;
				SetLastWorldPosition(t.pos);
			}
			else
			{
				t.delta = touch.position - t.pos;
				t.pos = touch.position;
				t.totalDelta += t.delta;
			}
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				t.pressed = null;
				activeTouches.Remove(t);
				mTouchIds.Remove(touch.fingerId);
			}
		}
	}

	void ProcessMouse()
	{
		MouseOrTouch m = mMouse[0];
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		m.delta = pos - m.pos;
		m.pos = pos;
		m.current = fallThrough;
		if (Input.GetMouseButtonDown(0))
		{
			m.pressed = m.current;
			m.totalDelta = Vector2.zero;
			SetLastWorldPosition(pos);
		}
		else if (Input.GetMouseButton(0))
		{
			m.totalDelta += m.delta;
		}
		if (Input.GetMouseButtonUp(0))
		{
			m.pressed = null;
		}
	}

	void SetLastWorldPosition(Vector2 screenPos)
	{
		Camera cam = cachedCamera;
		if (cam != null)
		{
			lastWorldPosition = cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
		}
	}
}
