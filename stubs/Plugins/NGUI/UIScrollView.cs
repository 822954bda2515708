// Stand-in for the NGUI plug-in: a scrollable view over a clipping UIPanel on the same object.
// Scrolling moves the panel's transform and shifts its clip offset the other way, so the
// content's place in the view changes while the clip region stays on screen. Nothing presses or
// drags it here (isDragging stays false); the wheel comes from Scroll, and momentum and the wheel
// play out in LateUpdate over real time. Bounds are those of the widgets inside.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted
	}

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	public float dampenStrength = 9f;

	protected UIPanel mPanel;
	protected Transform mTrans;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll = 0f;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	protected Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	public bool isDragging
	{
		get { return false; }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	// Bounds of the content in the panel's space.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, cachedTransform); }
	}

	// Stops the content where it is: no momentum, no wheel scroll left, no running spring.
	public void CancelMomentum()
	{
		mMomentum = Vector3.zero;
		mScroll = 0f;
		DisableSpring();
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
		{
			sp.enabled = false;
		}
	}

	// Back to the start of the content: its top-left at the top-left of the view.
	public void ResetPosition()
	{
		CancelMomentum();
		SetDragAmount(0f, 0f, false);
	}

	// Places the view over the content: 0 is the left/top end, 1 the right/bottom end.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		UIPanel p = panel;
		if (p == null)
		{
			return;
		}
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y)
		{
			return;
		}
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		// Content smaller than the view sits at its start.
		if (right < left)
		{
			right = left;
		}
		if (top < bottom)
		{
			bottom = top;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		Vector3 pos = cachedTransform.localPosition;
		if (canMoveHorizontally)
		{
			pos.x += clip.x - ox;
			clip.x = ox;
		}
		if (canMoveVertically)
		{
			pos.y += clip.y - oy;
			clip.y = oy;
		}
		cachedTransform.localPosition = pos;
		Vector4 cr = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}

	// Moves the content by a local offset.
	public void MoveRelative(Vector3 relative)
	{
		cachedTransform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	// Moves the content by a world-space offset.
	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = cachedTransform.InverseTransformPoint(absolute);
		Vector3 b = cachedTransform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	// Mouse-wheel scroll; it plays out as momentum.
	public void Scroll(float delta)
	{
		if (enabled && gameObject.activeInHierarchy && scrollWheelFactor != 0f)
		{
			DisableSpring();
			if (Mathf.Sign(mScroll) != Mathf.Sign(delta))
			{
				mScroll = 0f;
			}
			mScroll += delta * scrollWheelFactor;
		}
	}

	protected virtual void LateUpdate()
	{
		float delta = RealTime.deltaTime;
		if (mScroll != 0f)
		{
			Vector3 wheel = movement == Movement.Horizontal ? new Vector3(mScroll * 0.05f, 0f, 0f) : new Vector3(0f, mScroll * 0.05f, 0f);
			mMomentum -= cachedTransform.TransformDirection(wheel);
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
			if (Mathf.Abs(mScroll) < 0.0001f)
			{
				mScroll = 0f;
			}
		}
		if (mMomentum.magnitude > 0.0001f)
		{
			MoveAbsolute(NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta));
		}
		else
		{
			mMomentum = Vector3.zero;
		}
	}
}
