// Stand-in for the NGUI plug-in: reveals the text of the UILabel on its object a character at a
// time (charsPerSecond, by real time; NGUI encoding tags are shown whole), with extra pauses after
// sentence ends and new lines, then runs onFinished. It starts when enabled and again on
// ResetToBeginning; Finish shows the whole text at once.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public float delayOnPeriod = 0f;
	public float delayOnNewLine = 0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFullText = "";
	int mCurrentOffset = 0;
	float mNextChar = 0f;
	bool mReset = true;
	bool mActive = false;

	public bool isActive
	{
		get { return mActive; }
	}

	public void ResetToBeginning()
	{
		Finish();
		mReset = true;
		mActive = true;
		mNextChar = 0f;
		mCurrentOffset = 0;
		Update();
	}

	public void Finish()
	{
		if (!mActive)
		{
			return;
		}
		mActive = false;
		if (!mReset)
		{
			mCurrentOffset = mFullText.Length;
			mLabel.text = mFullText;
		}
		EventDelegate.Execute(onFinished);
	}

	void OnEnable()
	{
		mReset = true;
		mActive = true;
	}

	void OnDisable()
	{
		Finish();
	}

	void Update()
	{
		if (!mActive)
		{
			return;
		}
		if (mReset)
		{
			mCurrentOffset = 0;
			mReset = false;
			mLabel = GetComponent<UILabel>();
			mFullText = mLabel.processedText;
			mNextChar = RealTime.time;
		}

		while (mCurrentOffset < mFullText.Length && mNextChar <= RealTime.time)
		{
			int iLast = mCurrentOffset;
			if (mLabel.supportEncoding)
			{
				int iSymbol;
				while ((iSymbol = UILabel.SymbolLength(mFullText, mCurrentOffset)) > 0)
				{
					mCurrentOffset += iSymbol;
				}
			}
			if (mCurrentOffset < mFullText.Length)
			{
				++mCurrentOffset;
			}
			char c = mFullText[Mathf.Min(mCurrentOffset, mFullText.Length) - 1];
			float fDelay = charsPerSecond > 0 ? 1f / charsPerSecond : 0f;
			if (c == '\n')
			{
				fDelay += delayOnNewLine;
			}
			else if ((c == '.' || c == '!' || c == '?') && (mCurrentOffset == mFullText.Length || char.IsWhiteSpace(mFullText[mCurrentOffset])))
			{
				fDelay += delayOnPeriod;
			}
			mNextChar += fDelay;
			if (iLast == mCurrentOffset)
			{
				break;
			}
		}
		mLabel.text = mFullText.Substring(0, mCurrentOffset);

		if (mCurrentOffset >= mFullText.Length)
		{
			mLabel.text = mFullText;
			Finish();
		}
	}
}
