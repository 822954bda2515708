using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-fades background music: the track playing fades out while the new one fades in. Fades run
/// on real time, so they go on while the game is paused; music loops. Its object is made on first use and kept
/// across scenes.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
	#region Vars

	static MusicPlayer m_pInstance;

	AudioSource m_pCurrent;
	Dictionary<AudioSource, Coroutine> m_pFades = new Dictionary<AudioSource, Coroutine>();

	#endregion
	#region Static

	static MusicPlayer Instance
	{
		get
		{
			if (m_pInstance == null)
			{
				GameObject pObject = new GameObject("MusicPlayer");
				DontDestroyOnLoad(pObject);
				m_pInstance = pObject.AddComponent<MusicPlayer>();
			}
			return m_pInstance;
		}
	}

	/// <summary>
	/// Fades the current track out over fFadeOutTime and pNew in to fVolume over fFadeInTime. The
	/// track already playing is not started again (only brought to fVolume); null just fades out.
	/// </summary>
	public static void TogglePlaySoundWithFade(AudioSource pNew, float fVolume, float fFadeInTime, float fFadeOutTime)
	{
		Instance.Toggle(pNew, fVolume, fFadeInTime, fFadeOutTime);
	}

	#endregion
	#region Fades

	void Toggle(AudioSource pNew, float fVolume, float fFadeInTime, float fFadeOutTime)
	{
		if (m_pCurrent != null && m_pCurrent != pNew && m_pCurrent.isPlaying)
		{
			Fade(m_pCurrent, 0f, fFadeOutTime, true);
		}

		if (pNew != null)
		{
			if (!pNew.isPlaying)
			{
				pNew.volume = 0f;
				pNew.loop = true;
				pNew.Play();
			}
			Fade(pNew, fVolume, fFadeInTime, false);
		}
		m_pCurrent = pNew;
	}

	void Fade(AudioSource pSource, float fTarget, float fTime, bool bStopAtEnd)
	{
		Coroutine pRunning;
		if (m_pFades.TryGetValue(pSource, out pRunning) && pRunning != null)
		{
			StopCoroutine(pRunning);
		}
		m_pFades[pSource] = StartCoroutine(FadeRoutine(pSource, fTarget, fTime, bStopAtEnd));
	}

	IEnumerator FadeRoutine(AudioSource pSource, float fTarget, float fTime, bool bStopAtEnd)
	{
		float fStart = pSource.volume;
		float fElapsed = 0f;
		while (fElapsed < fTime && pSource != null)
		{
			fElapsed += Time.unscaledDeltaTime;
			pSource.volume = Mathf.Lerp(fStart, fTarget, fElapsed / fTime);
			yield return null;
		}

		m_pFades.Remove(pSource);
		if (pSource != null)
		{
			pSource.volume = fTarget;
			if (bStopAtEnd)
			{
				pSource.Stop();
			}
		}
	}

	#endregion
}
