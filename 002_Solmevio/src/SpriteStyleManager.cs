using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The styles of the game's UI, by name. The one in the scene (its serialized style list) is used;
/// when the scene has none, an empty one is made on first use and kept across scenes, so an
/// unknown style is simply no style (GetStyle gives null).
/// </summary>
public class SpriteStyleManager : MonoBehaviour
{
	#region Fields

	private static SpriteStyleManager m_pInstance;

	[SerializeField]
	protected List<SpriteStyle> m_lStyles = new List<SpriteStyle>();

	#endregion
	#region Singleton

	public static SpriteStyleManager GetInstance()
	{
		if (m_pInstance == null)
		{
			m_pInstance = FindObjectOfType<SpriteStyleManager>();
		}

		if (m_pInstance == null)
		{
			GameObject pObject = new GameObject("SpriteStyleManager");
			DontDestroyOnLoad(pObject);
			m_pInstance = pObject.AddComponent<SpriteStyleManager>();
		}

		return m_pInstance;
	}

	protected void Awake()
	{
		if (m_pInstance == null)
		{
			m_pInstance = this;
		}
	}

	#endregion
	#region Public interface

	/// <summary>
	/// The style of that name, or null when there is none (or the name is empty).
	/// </summary>
	public SpriteStyle GetStyle(string sName)
	{
		if (string.IsNullOrEmpty(sName) || m_lStyles == null)
		{
			return null;
		}

		for (int i = 0; i < m_lStyles.Count; i++)
		{
			if (m_lStyles[i] != null && m_lStyles[i].m_sName == sName)
			{
				return m_lStyles[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Gives the widget the named style's look: its NORMAL colour and, for a sprite, its sprite name
	/// (when the style has one). An empty or unknown name leaves the look as it is.
	/// </summary>
	public static void ApplyStyle(UIWidget pWidget, string sName)
	{
		if (string.IsNullOrEmpty(sName))
		{
			return;
		}

		SpriteStyle pStyle = GetInstance().GetStyle(sName);
		if (pStyle == null)
		{
			return;
		}

		UISprite pSprite = pWidget as UISprite;
		if (pSprite != null && !string.IsNullOrEmpty(pStyle.m_sSpriteName))
		{
			pSprite.spriteName = pStyle.m_sSpriteName;
		}

		if (pStyle.HasColor((int)ESpriteState.NORMAL))
		{
			pWidget.color = pStyle.GetColor((int)ESpriteState.NORMAL);
		}
	}

	#endregion
}
