using System;
using System.Collections.Generic;
using UnityEngine;
using Solmevio.Patterns;

/// <summary>
/// The game's named sounds and music tracks (set on the object in the scene). Each item plays from
/// an AudioSource of its own, made under this object the first time it is asked for.
/// </summary>
public class RenrenorAudioList : SingletonComponent<RenrenorAudioList>
{
	[Serializable]
	public class AudioItem
	{
		public string m_sName;
		public AudioClip m_pClip;
		public float m_fVolume = 1f;

		[NonSerialized]
		AudioSource m_pAudioSource;
		[NonSerialized]
		internal Transform m_pOwner;

		public AudioSource GetAudioSource()
		{
			if (m_pAudioSource == null)
			{
				GameObject pObject = new GameObject(m_sName);
				if (m_pOwner != null)
				{
					pObject.transform.SetParent(m_pOwner, false);
				}
				m_pAudioSource = pObject.AddComponent<AudioSource>();
				m_pAudioSource.clip = m_pClip;
				m_pAudioSource.volume = m_fVolume;
			}
			return m_pAudioSource;
		}
	}

	public List<AudioItem> m_pAudioItems = new List<AudioItem>();

	/// <summary>
	/// The item with that name; null when there is none.
	/// </summary>
	public AudioItem GetAudioByName(string sName)
	{
		if (m_pAudioItems == null || string.IsNullOrEmpty(sName))
		{
			return null;
		}

		foreach (AudioItem pItem in m_pAudioItems)
		{
			if (pItem != null && pItem.m_sName == sName)
			{
				pItem.m_pOwner = transform;
				return pItem;
			}
		}
		return null;
	}
}
