/*
 * Chooses and shows the player's character model. Awake hides every configured model and indexes
 * them by name, and game init activates the chosen one and raises the static OnChangeMesh. The
 * chosen config also toggles its renderer and looks up bones, and a hit flash animates a shader
 * float along a curve. A speed particle plays at or above a speed threshold and stops on death.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerMesh : MonoBehaviour
{
	[Serializable]
	public class MeshConfig
	{
		public CharacterName name;
		public GameObject playable;
		public GameObject ragdoll;
		public Renderer MainRenderer;
		SkinnedMeshRenderer renderer;

		Transform m_pCachedTransform = null;

		public bool Visible
		{
			set
			{
				// The skinned renderer is looked up on first use and cached. With no playable
				// object or no renderer, the setter does nothing.
				if (!renderer && playable)
					renderer = playable.GetComponentInChildren<SkinnedMeshRenderer>();
				if (renderer)
					renderer.enabled = value;
			}
		}

		public Transform GetBone(string bonePath)
		{
			return CachedTransform.FindChild(bonePath);
		}

		public void ChangeToPlayable(int[] ignoreList)
		{
			playable.SetActive(true);
		}

		public void ChangeToRagdoll(int[] ignoreList)
		{
			IlsUtils.SetActiveRecursivelyIgnore(CachedTransform, ignoreList, false);
		}

		public void DesactiveAll(int[] ignoreList)
		{
			IlsUtils.SetActiveRecursivelyIgnore(CachedTransform, ignoreList, false);
		}

		public Transform CachedTransform
		{
			get
			{
				if (m_pCachedTransform == null)
					m_pCachedTransform = playable.transform;

				return m_pCachedTransform;
			}
		}
	}

	public CharacterName chosenName;
	public MeshConfig[] meshConfigs;
	public Health health;
    public ParticleFx m_SpeedParticle = null;

	public event Action<GameObject> OnSelectMesh;
	public static event Action<CharacterName> OnChangeMesh;
    Dictionary<CharacterName, MeshConfig> dictionary;
    MeshConfig chosen;

    Coroutine m_pLastCoroutine = null;

    [Header("HitEffect")]
    public AnimationCurve m_HitCurve                = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    public float m_HitAnimTime                      = 0.5f;
    public string m_ChangeShaderPropertyName        = "_TextureFade";

    [Header("Speed Effect")]
    public float m_EnableOverSpeed = 10.0f;

	public bool Visible
	{
		set { Chosen.Visible = value; }
	}

	public MeshConfig Chosen
	{
		get { return chosen; }
		set { chosen = value; }
	}

	public bool IsBiker
	{
		get { return chosenName == CharacterName.Char_2; }
	}

	void Awake()
	{
		// A stored selection of -1 keeps the inspector's chosenName; any other value is cast to
		// CharacterName.
		int selected = PlayerSelection.PlayerSelected;
		if (selected != -1)
			chosenName = (CharacterName) selected;
			
		dictionary = new Dictionary<CharacterName, MeshConfig>();
		foreach (var item in meshConfigs)
		{
			item.playable.SetActive(false);
			// Dictionary.Add throws on a duplicate name, so each config needs a distinct
			// CharacterName.
			dictionary.Add(item.name, item);
		}

		GameCycle.OnGameInit += OnGameInit;
		health.OnRevived += OnRevived;
		health.OnDeath += OnDeath;
        GameManager.Player.MovementMotor.OnSpeedChanged += MovementMotor_OnSpeedChanged;
    }

    private void MovementMotor_OnSpeedChanged(float fSpeed)
    {
        if (fSpeed >= m_EnableOverSpeed && m_SpeedParticle!=null)
        {
            m_SpeedParticle.Play();
        }
        else if (m_SpeedParticle != null)
        {
            m_SpeedParticle.Stop();
        }
    }

    void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		health.OnRevived -= OnRevived;
		health.OnDeath -= OnDeath;
	}

	public void SetCharacter(CharacterName name)
	{
		// The previously chosen model is hidden before the new one is shown, so switching
		// characters leaves just the new one active.
		if (Chosen != null)
			Chosen.playable.SetActive(false);

		chosenName = name;
		Chosen = dictionary[chosenName];
		Chosen.playable.SetActive(true);
		
		chosenName = name;
		if (OnChangeMesh != null)
			OnChangeMesh(name);
	}

	public Transform GetBone(string bonePath)
	{
		return Chosen.GetBone(bonePath);
	}

	public void ChangeToRagdoll()
	{
	}

	void OnDeath(WayToDeath wayToDeath)
	{
        if (m_SpeedParticle != null)
            m_SpeedParticle.Stop();
	}

	void OnGameInit(GameMode gameMode)
	{
		SetCharacter(chosenName);
	}

	void OnRevived(WayToDeath wayToDeath)
	{
	}

	void GameManager_OnPlayerHit()
    {
        // Stopping the running flash first restarts it from the beginning, so rapid hits don't
        // leave two coroutines writing the same shader float.
        if (m_pLastCoroutine != null)
            StopCoroutine(m_pLastCoroutine);

        m_pLastCoroutine = StartCoroutine(HitFeedback());
    }

    IEnumerator HitFeedback()
    {
        float fStartTime = Time.time;
        while(true)
        {
            // Elapsed time over m_HitAnimTime gives raw progress, which the curve then reshapes;
            // for example, 0.25 s of 0.5 s gives 0.5.
            float fInterpolation = (Time.time - fStartTime) / m_HitAnimTime;
            fInterpolation = m_HitCurve.Evaluate(fInterpolation);
            // The loop stops once the curve's value reaches 1, and the final write sets the
            // curve's value at 1 so the effect settles on its end state.
            if (fInterpolation >= 1.0f)
                break;
            
            Chosen.MainRenderer.material.SetFloat(m_ChangeShaderPropertyName, fInterpolation);
            yield return null;
        }
        Chosen.MainRenderer.material.SetFloat(m_ChangeShaderPropertyName, m_HitCurve.Evaluate(1.0f));
        m_pLastCoroutine = null;
    }
}
