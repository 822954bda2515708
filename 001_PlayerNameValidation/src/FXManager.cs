using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects named in the RenrenorAudioList at the effects volume, which is kept in
/// PlayerPrefs. A volume of 0 is "off": nothing new plays.
/// </summary>
public static class FXManager
{
	#region Constants

	const string FX_VOLUME_KEY = "FXVolumeKey";

	#endregion
	#region Vars

	static float m_fVolume = -1f;
	static float m_fVolumeBeforeOff = 1f;
	static List<AudioSource> m_vSources = new List<AudioSource>();
	static Dictionary<string, Coroutine> m_pRepeating = new Dictionary<string, Coroutine>();

	#endregion
	#region Volume

	static float Volume
	{
		get
		{
			if (m_fVolume < 0f)
			{
				m_fVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(FX_VOLUME_KEY, 1f));
			}
			return m_fVolume;
		}
	}

	public static bool IsOn()
	{
		return Volume > 0f;
	}

	public static float GetVolume()
	{
		return Volume;
	}

	/// <summary>
	/// Also changes the sounds playing now; bPersist saves the volume.
	/// </summary>
	public static void SetVolume(float fVolume, bool bPersist = true)
	{
		m_fVolume = Mathf.Clamp01(fVolume);
		m_vSources.RemoveAll(pSource => pSource == null);
		foreach (AudioSource pSource in m_vSources)
		{
			pSource.volume = m_fVolume;
		}

		if (bPersist)
		{
			PlayerPrefs.SetFloat(FX_VOLUME_KEY, m_fVolume);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Switches the effects off, or back on at the volume they had (full volume if none).
	/// </summary>
	public static void ToggleOnOff(bool bPersist = true)
	{
		if (IsOn())
		{
			m_fVolumeBeforeOff = Volume;
			SetVolume(0f, bPersist);
		}
		else
		{
			SetVolume(m_fVolumeBeforeOff > 0f ? m_fVolumeBeforeOff : 1f, bPersist);
		}
	}

	#endregion
	#region Play

	/// <summary>
	/// Plays the named sound from its own source and returns that source; null when the effects are
	/// off or no such sound exists. A sound already playing starts over with bRestartIfPlaying,
	/// otherwise it goes on.
	/// </summary>
	public static AudioSource PlaySound(string sName, bool bLoop, bool bRestartIfPlaying)
	{
		if (!IsOn())
		{
			return null;
		}

		RenrenorAudioList pList = RenrenorAudioList.GetInstance();
		RenrenorAudioList.AudioItem pItem = (pList != null) ? pList.GetAudioByName(sName) : null;
		if (pItem == null)
		{
			return null;
		}

		AudioSource pSource = pItem.GetAudioSource();
		if (!m_vSources.Contains(pSource))
		{
			m_vSources.Add(pSource);
		}
		pSource.loop = bLoop;
		pSource.volume = Volume;
		if (pSource.isPlaying)
		{
			if (!bRestartIfPlaying)
			{
				return pSource;
			}
			pSource.Stop();
		}
		pSource.Play();
		return pSource;
	}

	/// <summary>
	/// Plays the named sound iTimes, one every fInterval seconds of game time, until stopped.
	/// </summary>
	public static void PlayFXRepeat(string sName, int iTimes, float fInterval)
	{
		StopFxRepeating(sName);
		RenrenorAudioList pList = RenrenorAudioList.GetInstance();
		if (pList == null)
		{
			return;
		}
		m_pRepeating[sName] = pList.StartCoroutine(Repeat(sName, iTimes, fInterval));
	}

	/// <summary>
	/// Ends the repetition of the named sound and stops it.
	/// </summary>
	public static void StopFxRepeating(string sName)
	{
		Coroutine pRoutine;
		if (m_pRepeating.TryGetValue(sName, out pRoutine))
		{
			m_pRepeating.Remove(sName);
			RenrenorAudioList pList = RenrenorAudioList.GetInstance();
			if (pList != null && pRoutine != null)
			{
				pList.StopCoroutine(pRoutine);
			}
		}

		RenrenorAudioList pAudioList = RenrenorAudioList.GetInstance();
		RenrenorAudioList.AudioItem pItem = (pAudioList != null) ? pAudioList.GetAudioByName(sName) : null;
		if (pItem != null)
		{
			pItem.GetAudioSource().Stop();
		}
	}

	static IEnumerator Repeat(string sName, int iTimes, float fInterval)
	{
		for (int i = 0; i < iTimes; i++)
		{
			PlaySound(sName, false, true);
			yield return new WaitForSeconds(fInterval);
		}
		m_pRepeating.Remove(sName);
	}

	#endregion
}
