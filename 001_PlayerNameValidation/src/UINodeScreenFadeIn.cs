/*
 * Fades a full-screen overlay in from transparent to opaque and leaves it on screen for a later
 * fade-out node to remove. Each run instantiates a new copy of the popup background prefab and
 * queues it in the static m_qBlackFullScreen, which UINodeScreenFadeOut dequeues in first-in,
 * first-out order. The node reports success only after the fade's completion callback has run.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using System.Collections.Generic;

public class UINodeScreenFadeIn : BaseCoroutineNode
{
	protected bool m_bIsFading;
	/// <summary>
	/// Shared by all instances and by UINodeScreenFadeOut. The 2 is only the initial capacity, not
	/// a limit.
	/// </summary>
	public static Queue<UISprite> m_qBlackFullScreen = new Queue<UISprite>(2);
    
    [SerializeField]
    protected float m_fFadeDuration = 0.25f;

    public override string[] InputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

    public override string[] OutputContextVariables
    {
        get
        {
            return new string[0];
        }
    }

	public override string NodeDescription
	{
		get
		{
			return "FadeIn the UI";
		}
	}

	protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
	{
        yield return StartCoroutine(MakeBlackScreen());
        dNotifySuccess("UI Fade in");
    }

	protected static UISprite CreateSprite()
	{
		UISprite pSprite = null;
		// Returns null when there is no backgrounds pool or no prefab, or when the new instance
		// has no UISprite.
		if (UIPopupManager.GetInstance().GetBackgroundsPool() != null)
		{
			GameObject pPrefab = UIPopupManager.GetInstance().GetBackgroundsPool().GetPrefab();
			if (pPrefab != null)
			{
				pSprite = GameObject.Instantiate(pPrefab).GetComponent<UISprite>();
			}
		}
		
		return pSprite;
	}

    protected IEnumerator MakeBlackScreen()
    {
        UISprite pImg = CreateSprite();
        // Without a sprite, nothing is queued and the step still reports success at once.
        if (pImg != null)
        {
            m_bIsFading = true;

            m_qBlackFullScreen.Enqueue(pImg);

            pImg.Color = Color.white;
            pImg.transform.parent = UIPopupManager.GetInstance().GetMainPanelParent();
            pImg.transform.localScale = Vector3.one * 5;

            UIPanel pShadowPanel = NGUITools.AddMissingComponent<UIPanel>(pImg.gameObject);
            // Giving the overlay its own UIPanel at depth 999 draws it above panels of lower
            // depth.
            pShadowPanel.depth = 999;

            ClbFade.DoAlpha(pImg, EZAnimation.ANIM_MODE.By, 0, 1, EZAnimation.linear, m_fFadeDuration, 0,
                            null, delegate(EZAnimation anim)
            {
                m_bIsFading = false;
            });

            while (m_bIsFading)
            {
                yield return null;
            }
        }
        else
        {
            yield break;
        }
    }
}
