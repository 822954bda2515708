/*
 * UI frame for loading screens that shows a settable title message and, on Start, sets up its
 * loading sprite through GameUtility.InitLoadingSprite.
 */
using UnityEngine;

public class LoadingScreenFrame : UIFrame
{
    //----------------------------------------------
    // Fields
    //----------------------------------------------
    [SerializeField] private UIRenrenorLabel m_labelTitle;
    [SerializeField] private Transform m_tLoadingSprite;

    public void SetMessage(string sTitle)
    {
        if (m_labelTitle != null)
        {
            m_labelTitle.text = sTitle;
        }
    }

    private void Start()
    {
        GameUtility.InitLoadingSprite(this, m_tLoadingSprite);
    }
}
