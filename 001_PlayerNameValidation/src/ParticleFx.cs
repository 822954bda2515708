/*
 * Wraps a group of particle systems that share one GameObject. Initialize hides it once, Play
 * shows it and starts every system, and Stop halts them and hides the object after the longest
 * system duration. A pending hide is cancelled by a later Play or Stop, so replaying before the
 * delay ends keeps the object visible.
 */
using System.Collections;
using UnityEngine;

public class ParticleFx : MonoBehaviour
{
	#region Fields

	public bool PlayOnAwake;
	public ParticleSystem[] Particles;

	private GameObject m_CachedGameObject;
	private Coroutine m_DespawnCoroutine;

	private bool m_bInitialized;

	#endregion Fields

	#region Methods

	private void Awake()
	{
		Initialize();
	}

	public void Initialize()
	{
		if (!m_bInitialized)
		{
			m_CachedGameObject = gameObject;

			if (Particles != null)
			{
				foreach (ParticleSystem pSys in Particles)
				{
					pSys.playOnAwake = PlayOnAwake;
				}
			}

			m_CachedGameObject.SetActive(false);

			m_bInitialized = true;
		}
	}


	private float Getduration()
	{
		float fMax = 0;
		if (Particles != null)
		{
			foreach (ParticleSystem pSys in Particles)
			{
				if (pSys.duration > fMax)
				{
					fMax = pSys.duration;
				}
			}
		}
		return fMax;
	}
	public void Play()
	{
		if (m_DespawnCoroutine != null)
		{
			StopCoroutine(m_DespawnCoroutine);
		}
		// Relies on Initialize having cached the GameObject, which Awake does when the object
		// first becomes active.
		m_CachedGameObject.SetActive(true);

		if (Particles != null)
		{
			foreach (ParticleSystem pSys in Particles)
			{
				if (pSys != null)
				{
					pSys.Play();
				}
			}
		}

	}
	public void Stop()
	{
		if (!m_bInitialized)
		{
			return;
		}
		if (m_DespawnCoroutine != null)
		{
			StopCoroutine(m_DespawnCoroutine);
		}
		if (Particles != null)
		{
			foreach (ParticleSystem pSys in Particles)
			{
				pSys.Stop();
			}
		}

		// Coroutines cannot start on an inactive object, so an already hidden effect is left as it
		// is.
		if (m_CachedGameObject.activeInHierarchy)
			m_DespawnCoroutine = StartCoroutine(DisableOnStop());
	}
	private IEnumerator DisableOnStop()
	{
		//workaround: Because sometimes ps.IsAlive is false although there are still particles alive
		float fTime = Getduration();
		yield return new WaitForSeconds(fTime);

		m_DespawnCoroutine = null;
		m_CachedGameObject.SetActive(false);
	}

	#endregion Methods
}
