/*
 * Removes the oldest overlay queued by UINodeScreenFadeIn, fading it from opaque to transparent
 * and destroying it once the fade completes. A fade-in must have run first, because Queue.Dequeue
 * throws InvalidOperationException on an empty queue.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using Solmevio.Patterns;
using Solmevio.Patterns.Behavioral.Observer;
using Solmevio.Gameplay.Event;
using System.Collections.Generic;

public class UINodeScreenFadeOut : BaseCoroutineNode
{
    protected bool m_bIsFading;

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
            return "FadeOut the UI";
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
    {
        MakeBlackScreenInverse();

        // A null entry starts no fade, so this loop waits only while a fade is running.
        while (m_bIsFading)
        {
            yield return null;
        }

        dNotifySuccess("UI Fade Out");
    }

    protected void MakeBlackScreenInverse()
    {
        UISprite pImg = UINodeScreenFadeIn.m_qBlackFullScreen.Dequeue();

        if (pImg != null)
        {
            m_bIsFading = true;

            ClbFade.DoAlpha(pImg, EZAnimation.ANIM_MODE.By, 1, 0, EZAnimation.linear, m_fFadeDuration, 0,
                null, delegate(EZAnimation anim)
                {
                    m_bIsFading = false;
                    // The overlay object is destroyed in the completion callback, right after the
                    // flag is cleared.
                    Destroy(pImg.gameObject);
                });
        }
    }
}
