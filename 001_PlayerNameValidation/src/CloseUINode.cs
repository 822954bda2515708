/*
 * Closes the chosen kinds of UI in a fixed order: popups, then windows, then frames. Each stage
 * reports success only after it has waited out its closing animations. A stage records what is
 * open before it asks its manager to close, then polls that record on real time, so a time scale
 * of zero does not stall the wait. The public flags choose which stages act, and a stage whose
 * flag is false finishes at once.
 */
using UnityEngine;
using System.Collections;
using Solmevio.CoroutineTrees;
using System;
using System.Collections.Generic;
using Solmevio.Patterns;
using Solmevio.Gameplay.Event;

public class CloseUINode : BaseCoroutineNode
{
    /// <summary>
    /// When true, every window is closed and m_bCloseCurrentWindow is ignored.
    /// </summary>
    public bool m_bCloseAllWindows = true;
    /// <summary>
    /// Used only when m_bCloseAllWindows is false; then a single window is closed through
    /// UIWindowManager.GoBack.
    /// </summary>
    public bool m_bCloseCurrentWindow = true;
    public bool m_bCloseAllPopups = true;
    public bool m_bCloseAllFrames = true;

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
            return "Closes all the selected UIs.";
        }
    }

    protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, System.Action<string> dNotifySuccess, System.Action<string> dNotifyFailure)
    {
        yield return StartCoroutine(HandlePopupsClosing());
        yield return StartCoroutine(HandleWindowsClosing());
        yield return StartCoroutine(HandleFramesClosing());

        dNotifySuccess("Successfully closed the UI.");
    }

    protected IEnumerator HandlePopupsClosing()
    {
        if (m_bCloseAllPopups)
        {
            // The list is read before Clear so that the loop below can still poll the popups that
            // were just told to close.
            IList<UIPopup> lPopUpLists = UIPopupManager.GetInstance().GetOpenPopups();
            UIPopupManager.GetInstance().Clear();
            
            bool bPopupIsAnimating = true;
            // The flag is worked out again on each pass and becomes true at the first popup still
            // animating. The body always runs at least once, so even with no open popups this
            // stage takes one 0.01 s real-time step.
            while (bPopupIsAnimating)
            {
                bPopupIsAnimating = false;
                for (int i = 0; i < lPopUpLists.Count; ++i)
                {
                    bPopupIsAnimating = lPopUpLists[i].IsAnimating();

                    if (bPopupIsAnimating)
                    {
                        break;
                    }
                }
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
    }

    protected IEnumerator HandleFramesClosing()
    {
        if (m_bCloseAllFrames)
        {
            IList<UIFrame> lFrameList = UIFrameManager.GetAllFrames();
            UIFrameManager.CloseAllFrames();
            
            bool bFrameIsAnimating = true;
            while (bFrameIsAnimating)
            {
                bFrameIsAnimating = false;
                for (int i = 0; i < lFrameList.Count; ++i)
                {
                    bFrameIsAnimating = lFrameList[i].IsAnimating();
                    
                    if (bFrameIsAnimating)
                    {
                        break;
                    }
                }
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
    }

    protected IEnumerator HandleWindowsClosing()
    {
        if (m_bCloseAllWindows)
        {
            // Only the window that was current before closing is awaited; other closing windows
            // are not polled. A null current window skips the wait.
            UIWindow pLastOpenWindow = UIWindowManager.GetCurrentWindow();
            UIWindowManager.CloseAllWindows();

            while (pLastOpenWindow != null && pLastOpenWindow.IsAnimating())
            {
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
        else if (m_bCloseCurrentWindow)
        {
            UIWindow pCurrentWindow = UIWindowManager.GetCurrentWindow();
            UIWindowManager.GoBack(); 

            while (pCurrentWindow != null && pCurrentWindow.IsAnimating())
            {
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
    }
}
