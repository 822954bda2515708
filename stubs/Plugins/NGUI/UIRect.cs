// Stand-in for the NGUI plug-in: the base of widgets and panels. It caches its transform and
// GameObject, and works out its final alpha as its own alpha times that of the UIRect above it.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	GameObject mGo;
	Transform mTrans;

	public GameObject cachedGameObject
	{
		get
		{
			if (mGo == null)
			{
				mGo = gameObject;
			}
			return mGo;
		}
	}

	public Transform cachedTransform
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

	public abstract float alpha { get; set; }

	// The nearest UIRect on the parents of this one.
	public UIRect parent
	{
		get
		{
			Transform t = cachedTransform.parent;
			return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
		}
	}

	public virtual float finalAlpha
	{
		get
		{
			UIRect pParent = parent;
			return pParent != null ? pParent.finalAlpha * alpha : alpha;
		}
	}

	// Anchors are laid out by NGUI's renderer; with nothing drawn there is nothing to update.
	public void UpdateAnchors()
	{
	}
}
