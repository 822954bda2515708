using Solmevio.Patterns;
using UnityEngine;

/// <summary>
/// Picks the art quality for the screen when it wakes, by the screen's shorter side: Low below
/// 720 pixels, Medium below 1440, High from there. The quality names the Resources folder the
/// resolution-dependent art is in (GetAtlasFolder) and lets level objects skip themselves on
/// lower qualities.
/// </summary>
public class ResolutionSwitchController : SingletonComponent<ResolutionSwitchController>
{
	#region Types

	public enum Quality
	{
		Low,
		Medium,
		High
	}

	#endregion
	#region Fields

	private const int SIDE_MEDIUM = 720;

	private const int SIDE_HIGH = 1440;

	private static readonly string[] m_vAtlasFolders = { "SD/", "HD/", "UHD/" };

	protected Quality m_eCurrentQuality;

	#endregion
	#region Unity

	protected override void Awake()
	{
		base.Awake();
		m_eCurrentQuality = GetScreenQuality();
	}

	#endregion
	#region Public interface

	public Quality CurrentQuality
	{
		get { return m_eCurrentQuality; }
	}

	/// <summary>
	/// The folder (ending in "/") of the art for the current quality; before the controller wakes,
	/// for the screen's quality.
	/// </summary>
	public static string GetAtlasFolder()
	{
		Quality eQuality = HasInstance() ? GetInstance().CurrentQuality : GetScreenQuality();
		return m_vAtlasFolders[(int)eQuality];
	}

	#endregion
	#region Private methods

	private static Quality GetScreenQuality()
	{
		int iSide = Mathf.Min(Screen.width, Screen.height);
		if (iSide >= SIDE_HIGH)
		{
			return Quality.High;
		}
		return iSide >= SIDE_MEDIUM ? Quality.Medium : Quality.Low;
	}

	#endregion
}
