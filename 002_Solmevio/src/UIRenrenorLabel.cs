using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.UI;
using UnityEngine;

/// <summary>
/// A label that can show a Lokaki text, by id (LokakiID) or by a key set on the prefab, while
/// useLokakiText is on: it shows it when it wakes, when the id or the switch is set, and again each
/// time the game raises GAME_TRIGGER.OnLanguageChange. Setting text directly does not switch the
/// Lokaki text off (a language change would bring it back); turn useLokakiText off first. Its
/// colour can come from a named SpriteStyle.
/// </summary>
public class UIRenrenorLabel : UILabel, ILokakiText, IStyledSprite
{
	#region Fields

	[SerializeField]
	protected bool m_bUseLokakiText = false;

	[SerializeField]
	protected int m_iLokakiID = -1;

	/// <summary>
	/// When not empty, the text is looked up by this key instead of by m_iLokakiID.
	/// </summary>
	[SerializeField]
	protected string m_sLokakiKey = "";

	[SerializeField]
	protected string m_sStyleName = "";

	#endregion
	#region Unity

	protected override void Awake()
	{
		base.Awake();
		// Listened to for the label's whole life, so a label hidden during a change is right when
		// shown again.
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnLanguageChange, OnLanguageChange);
		UpdateText();
		SpriteStyleManager.ApplyStyle(this, m_sStyleName);
	}

	protected void OnDestroy()
	{
		RemoveInstance();
	}

	#endregion
	#region Lokaki

	public bool useLokakiText
	{
		get { return m_bUseLokakiText; }
		set
		{
			m_bUseLokakiText = value;
			UpdateText();
		}
	}

	/// <summary>
	/// Setting an id switches the Lokaki text on and shows that text at once.
	/// </summary>
	public int LokakiID
	{
		get { return m_iLokakiID; }
		set
		{
			m_iLokakiID = value;
			m_sLokakiKey = "";
			m_bUseLokakiText = true;
			UpdateText();
		}
	}

	public void UpdateText()
	{
		if (!m_bUseLokakiText)
		{
			return;
		}

		if (!string.IsNullOrEmpty(m_sLokakiKey))
		{
			text = Lokaki.GetText(m_sLokakiKey);
		}
		else if (m_iLokakiID >= 0)
		{
			text = Lokaki.GetText(m_iLokakiID);
		}
	}

	/// <summary>
	/// Stops following language changes.
	/// </summary>
	public void RemoveInstance()
	{
		RenrenorTriggerManager.RemoveEvent(GAME_TRIGGER.OnLanguageChange, OnLanguageChange);
	}

	protected void OnLanguageChange(RenrenorTriggerEvent pEvent)
	{
		UpdateText();
	}

	#endregion
	#region Style

	public string GetStyleName()
	{
		return m_sStyleName;
	}

	/// <summary>
	/// Takes the style's NORMAL colour; an empty or unknown name leaves the colour as it is.
	/// </summary>
	public void SetStyle(string sName)
	{
		m_sStyleName = sName ?? "";
		SpriteStyleManager.ApplyStyle(this, m_sStyleName);
	}

	#endregion
}
