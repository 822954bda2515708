using Solmevio.UI;
using UnityEngine;

/// <summary>
/// A sprite whose look can come from a named SpriteStyle: its sprite name (when the style has one)
/// and its NORMAL colour.
/// </summary>
public class UIRenrenorSprite : UISprite, IStyledSprite
{
	#region Fields

	[SerializeField]
	protected string m_sStyleName = "";

	#endregion
	#region Unity

	protected override void Awake()
	{
		base.Awake();
		SpriteStyleManager.ApplyStyle(this, m_sStyleName);
	}

	#endregion
	#region Style

	public string GetStyleName()
	{
		return m_sStyleName;
	}

	/// <summary>
	/// An empty or unknown name leaves the look as it is.
	/// </summary>
	public void SetStyle(string sName)
	{
		m_sStyleName = sName ?? "";
		SpriteStyleManager.ApplyStyle(this, m_sStyleName);
	}

	#endregion
}
