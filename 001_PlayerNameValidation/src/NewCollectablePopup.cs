/*
 * Shows a title and a description in a popup; SetData writes both labels and skips any label not
 * assigned in the inspector.
 */
using Solmevio.Localization;

public class NewCollectablePopup : GameBasePopup
{
  [UnityEngine.SerializeField]
  [UnityEngine.Header("NewCollectablePopup")]
  private UIRenrenorLabel m_pTitleLabel;

  [UnityEngine.SerializeField]
  private UIRenrenorLabel m_pDescriptionLabel;

  public void SetData(string sTitle, string sDescription)
  {
    if (m_pTitleLabel != null)
    {
      m_pTitleLabel.text = sTitle;
    }

    if (m_pDescriptionLabel != null)
    {
      m_pDescriptionLabel.text = sDescription;
    }
  }
}
