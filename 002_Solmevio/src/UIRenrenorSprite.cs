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
		ApplyStyle();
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
		ApplyStyle();
	}

	protected void ApplyStyle()
	{
		if (string.IsNullOrEmpty(m_sStyleName))
		{
			return;
		}

		SpriteStyle pStyle = SpriteStyleManager.GetInstance().GetStyle(m_sStyleName);
		if (pStyle == null)
		{
			return;
		}

		if (!string.IsNullOrEmpty(pStyle.m_sSpriteName))
		{
			spriteName = pStyle.m_sSpriteName;
		}

		if (pStyle.HasColor((int)ESpriteState.NORMAL))
		{
			color = pStyle.GetColor((int)ESpriteState.NORMAL);
		}
	}

	#endregion
}
