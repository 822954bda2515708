/*
 * Notification frame that shows a title, a description and an optional icon, then plays its
 * position tween in, holds, plays it back out and closes itself. SetAnimation reconfigures the
 * tween, and the new values apply the next time the tween is toggled.
 */
using System.Collections;
using UnityEngine;

public class MissionAccomplishedFrame : UIFrame
{
    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [SerializeField] private UIRenrenorLabel m_pTitleLabel;
    [SerializeField] private UIRenrenorLabel m_pDescriptionLabel;
    [SerializeField] private UIRenrenorSprite m_pIconSprite;
    [SerializeField] private TweenPosition m_pAnimation;

    public void SetData(string sTitle, string sDescription, string sIconName = "")
    {
        if (m_pTitleLabel != null)
        {
            m_pTitleLabel.text = sTitle;
        }

        if (m_pDescriptionLabel != null)
        {
            m_pDescriptionLabel.text = sDescription;
        }

        // An empty or null icon name leaves whatever sprite the icon already shows.
        if (m_pIconSprite != null && !System.String.IsNullOrEmpty(sIconName))
        {
            m_pIconSprite.spriteName = sIconName;
        }
    }

    public void SetAnimation(Vector3 vFrom, Vector3 vTo, float fDuration, UITweener.Method eMethod = UITweener.Method.Linear)
    {
        if (m_pAnimation != null)
        {
            m_pAnimation.from = vFrom;
            m_pAnimation.to = vTo;
            m_pAnimation.method = eMethod;
            m_pAnimation.duration = fDuration;
        }
    }

    protected override void OnWake()
    {
        base.OnWake();

        if (m_pAnimation != null)
        {
            StartCoroutine(PlayAnimation());
        }
    }

    private IEnumerator PlayAnimation()
    {
        // Each Toggle reverses the tween direction, and each WaitWhile lasts while the tween
        // component stays enabled. With a duration of 0.5, the frame moves in over 0.5, holds 0.5,
        // moves out over 0.5 and closes 0.1 later.
        m_pAnimation.Toggle();
        yield return new WaitWhile(() => { return m_pAnimation.enabled; });
        yield return new WaitForSeconds(m_pAnimation.duration);
        m_pAnimation.Toggle();
        yield return new WaitWhile(() => { return m_pAnimation.enabled; });
        yield return new WaitForSeconds(0.1f);
        Close();
    }
}
