// Stand-in for the NGUI plug-in: a widget with its colour, alpha, depth and size. It draws
// nothing; it is visible while it is enabled, active in the hierarchy and not fully faded out
// (its alpha times that of the widgets and panels above it). It is the project's IColorable.
using UnityEngine;

public class UIWidget : UIRect, IColorable
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	bool mStartPositionSet;
	Vector3 mStartPosition;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public void SetColorAlpha(float a)
	{
		Color c = mColor;
		c.a = a;
		color = c;
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	// NGUI keeps widgets at least 2 pixels wide and high.
	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public bool isVisible
	{
		get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
	}

	// The local position the widget had when it first woke (or when first asked).
	public Vector3 GetStartPosition()
	{
		if (!mStartPositionSet)
		{
			RecordStartPosition();
		}
		return mStartPosition;
	}

	protected virtual void Awake()
	{
		RecordStartPosition();
	}

	void RecordStartPosition()
	{
		mStartPosition = cachedTransform.localPosition;
		mStartPositionSet = true;
	}

	// Fits a box collider on the widget to the widget's size (the widget is centred on its pivot).
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null)
		{
			box.center = Vector3.zero;
			box.size = new Vector3(mWidth, mHeight, box.size.z);
		}
	}

	// Sizes the widget to its content's pixel size where it has one.
	public virtual void MakePixelPerfect()
	{
	}
}
