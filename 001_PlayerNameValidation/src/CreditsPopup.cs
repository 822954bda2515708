/*
 * Scrolls the credits list every frame by m_fSpeed times the frame time, and resets it once it has
 * travelled the full content height, so the credits loop. A sideways swipe on the name element
 * closes every popup and schedules the debug info popup.
 */
using UnityEngine;
using Solmevio.AudioSys;
using Solmevio.Spawnpool;
using Solmevio.Utils;
using Solmevio.Localization;


public class CreditsPopup : GameBasePopup
{
    protected override void OnWake()
    {
        base.OnWake();


        if(m_pScrollView != null)
        {
            AdjustScrollViewDepth(m_pScrollView,1);
            m_pScrollView.ResetPosition();
        }

        if (m_pUITable != null)
        {
            Scheduler.Execute(() => {
                m_pUITable.Reposition();
            });
        }
    }

    protected override void Update()
    {
        base.Update();

        if (m_pScrollView != null)
        {
            float d = m_pScrollView.transform.localPosition.y;
            float s = m_pScrollView.bounds.size.y;
            // Example: with content 1500 tall, scrolling goes on while localPosition.y is below
            // 1500, then stops and resets to start over.
            if (d < s)
            {
                m_pScrollView.Scroll(m_fSpeed * Time.deltaTime);
            }
            else
            {
                m_pScrollView.Scroll(0.0f);

                m_pScrollView.ResetPosition();
            }
        }
    }

    protected override void DoShowAnimation()
    {
        OnShow();
    }
    protected override void DoHideAnimation()
    {
        OnHide();
    }


    public void OnReleaseName()
    {
        Vector2 vTotalTouch = UICamera.currentTouch.totalDelta;

        // Example: a drag with totalDelta (-350, 40) passes both checks, while (150, 40) or (-350,
        // 120) does not.
        if(vTotalTouch.x<-300f || vTotalTouch.x>200f)
        {
            if(Mathf.Abs(vTotalTouch.y)<100f)
            {
                UIPopupManager.GetInstance().CloseAllPopups();
                Scheduler.Execute(() => {
                    GameUtility.ShowDebugInfoPopup();
                },0.5f);
            }
        }
    }

    [SerializeField][HeaderAttribute("CreditsPopup")]
    UIScrollView m_pScrollView;
    [SerializeField]
    UITable m_pUITable;

    [SerializeField]
    protected float m_fSpeed;

}
