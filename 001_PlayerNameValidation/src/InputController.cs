/*
 * Singleton that turns raw touch, key and mouse input into the three presses the game asks about:
 * began, released and held. Each query answers false unless a run is in progress, tracked from
 * game start and game over. Began and held also return false when the pointer is over NGUI
 * interface, which is looked up once per frame and cached in static fields. Released skips that
 * test, so a release over the interface still counts. Within each check, touches are tried first,
 * then the configured keys, then the left mouse button.
 */
using UnityEngine;
using Solmevio.Patterns;
using Solmevio.Core;
using Solmevio.Core.P1;
using Solmevio.Utils;

public class InputController : SingletonComponent<InputController>
{
	#region Members
	public bool m_UsesTouchOnMobile = true;
	public bool m_UsesMouseButton = true;
    /// <summary>
    /// Any key in this list counts as a press alongside touch and mouse; the defaults are space and
    /// the up arrow.
    /// </summary>
    public KeyCode[] m_PressKeys = new KeyCode[2] { KeyCode.Space, KeyCode.UpArrow };
	
	private bool m_bGameRunning = false;
	#endregion
	#region Static Members
	private static bool m_bTouchingUI = false;
	#endregion
	
	#region Methods

    protected override void Awake()
    {
        base.Awake();

        GameCycle.OnGameInit += OnGameInit;
        GameCycle.OnGameOver += OnGameOver;
    }

	private void OnGameInit(GameMode gameMode)
	{
		m_bGameRunning = true;
	}

	private void OnGameOver()
	{
		m_bGameRunning = false;
	}

    private bool CheckTouchBegan()
    {
        if (m_UsesTouchOnMobile)
        {
			if(Input.touchCount > 0)
			{
				foreach(var t in Input.touches)
				{
					if (t.phase == TouchPhase.Began)
					{
						return true;
					}
				}
			}
        }
        foreach (var k in this.m_PressKeys)
        {
               if (Input.GetKeyDown(k))
            {
                return true;
            }
        }
        if (m_UsesMouseButton)
        {
            // The mouse result is returned directly, so it is the last source consulted; with
            // mouse input off the answer is false.
            return Input.GetMouseButtonDown(0);
        }
        return false;
    }

    private bool CheckTouchReleased()
    {
        if (m_UsesTouchOnMobile)
        {
			if(Input.touchCount > 0)
			{
				foreach(var t in Input.touches)
				{
					if (t.phase == TouchPhase.Ended)
					{
						return true;
					}
				}
			}
        }
        foreach (var k in this.m_PressKeys)
        {
            if (Input.GetKeyUp(k))
            {
                return true;
            }
        }
        if (m_UsesMouseButton)
        {
            return Input.GetMouseButtonUp(0);
        }
        return false;
    }

    public bool CheckIsTouching()
    {
        if (m_UsesTouchOnMobile)
        {
			if(Input.touchCount > 0)
			{
				foreach(var t in Input.touches)
				{
					// Held means a touch that moved or stood still this frame; a touch in its
					// Began frame is reported by the began check instead.
					if(t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
						return true;
				}
			}
        }
        foreach (var k in this.m_PressKeys)
        {
            if (Input.GetKey(k))
            {
                return true;
            }
        }
        if (m_UsesMouseButton)
        {
            return Input.GetMouseButton(0);
        }
        return false;
    }
	
	/// <summary>
	/// Starts at -999 so the first call in any frame, including frame 0, asks NGUI instead of
	/// reading the cache.
	/// </summary>
	private static int m_iCheckedFrame = -999;
    private bool IsTouchOverUI()
    {
		if(Time.frameCount == m_iCheckedFrame)
		{
			return m_bTouchingUI;
		}
		
		m_iCheckedFrame = Time.frameCount;
		m_bTouchingUI = UICamera.isOverUI;
		
        return m_bTouchingUI;
    }
	
	private GameObject GetInputGO()
	{
		// Returns the GameObject under the current NGUI touch. Failing that, it returns the first
		// active touch, mouse or controller press that lies under a UIRoot, and otherwise null.
		if (UICamera.currentTouch != null) return UICamera.currentTouch.current;

		// If there is an active touch, find the target node for that touch
		for (int i = 0, imax = UICamera.activeTouches.Count; i < imax; i++)
		{
			UICamera.MouseOrTouch touch = UICamera.activeTouches[i];
			if (touch.pressed != null && touch.pressed != UICamera.fallThrough)
			{
				UIRoot r = NGUITools.FindInParents<UIRoot>(touch.pressed);
				if(r != null) return touch.pressed;
			}
		}

		// If the mouse is active
		if (UICamera.mMouse[0].current != null && UICamera.mMouse[0].current != UICamera.fallThrough)
		{
			UIRoot r = NGUITools.FindInParents<UIRoot>(UICamera.mMouse[0].current);
			if(r != null) return UICamera.mMouse[0].current;
		}

		// Lastly, default to the controller
		if (UICamera.controller.pressed != null &&
		    UICamera.controller.pressed != UICamera.fallThrough)
		{
			UIRoot r = NGUITools.FindInParents<UIRoot>(UICamera.controller.pressed);
			if(r != null) return UICamera.controller.pressed;
		}
		
		return null;
	}
	
	public bool TouchBegan()
	{
		if (!m_bGameRunning)
		{
			return false;
		}
		
		return CheckTouchBegan() && !IsTouchOverUI();
	}
	
	public bool TouchReleased()
	{
		if (!m_bGameRunning)
		{
			return false;
		}
		
		return CheckTouchReleased();
	}
	
	public bool IsTouching()
	{
		if (!m_bGameRunning)
		{
			return false;
		}
		
		return CheckIsTouching() && !IsTouchOverUI();
	}
	#endregion
}
