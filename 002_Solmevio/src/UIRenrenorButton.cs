/// <summary>
/// A button with a caption label. Setting text shows that text and switches the label's Lokaki
/// text off, so a language change does not bring the old caption back.
/// </summary>
public class UIRenrenorButton : UIButton
{
	#region Fields

	public UIRenrenorLabel m_pTextLabel;

	#endregion
	#region Unity

	protected void Awake()
	{
		if (m_pTextLabel == null)
		{
			m_pTextLabel = GetComponentInChildren<UIRenrenorLabel>(true);
		}
	}

	#endregion
	#region Public interface

	public string text
	{
		get { return m_pTextLabel != null ? m_pTextLabel.text : string.Empty; }
		set
		{
			if (m_pTextLabel != null)
			{
				m_pTextLabel.useLokakiText = false;
				m_pTextLabel.text = value;
			}
		}
	}

	#endregion
}
