using UnityEngine;

public class UIForFeature : MonoBehaviour
{
	public enum CHECK_TRIGGER
	{
		Awake,
		OnEnable,
	}

	public enum DISABLE_MODE
	{
		GameObjectDisable,
		GameObjectDestroy,
	}

	public enum FEATURE
	{
		Bemobi,
		StoreIAP,
		Facebook,
		WebPlatform,
		Debug,
		AlternativeStores,
		SegmentSystem,
	}

	[SerializeField][Tooltip("Target to affect, when null affects self.")]
	protected GameObject 	m_pTarget;

	[Tooltip("When to do the check of Feature")]
	[SerializeField]
	protected CHECK_TRIGGER m_eCheckTrigger;

	[Space]
	[SerializeField][Tooltip("Which feature to validate")]
	protected FEATURE 		m_eFeature;

	[SerializeField][Tooltip("Custom Data. Only used for SegmentSystem atm")]
	protected string 		m_sData;

	[Space]
	[SerializeField][Tooltip("how should we disable the gameobject: deactive or destroy.")]
	protected DISABLE_MODE 	m_eDisableMode;

	[SerializeField][Tooltip("When true, will enable if given feature is available. When false, disables this gameobject, based on m_eDisableMode")]
	protected bool 			m_bEnable;

	protected virtual void Awake()
	{
		if (m_eCheckTrigger == CHECK_TRIGGER.Awake)
		{
			CheckState();
		}
	}

	protected virtual void OnEnable()
	{
		if (m_eCheckTrigger == CHECK_TRIGGER.OnEnable)
		{
			CheckState();
		}
	}

	protected void Reset()
	{
		
	}

	public GameObject GetTargetGameObject()
	{
		if (m_pTarget == null)
		{
			return gameObject;
		}

		return m_pTarget;
	}

	protected void CheckState()
	{
		bool? res = IsFeatureEnabled();
		if (res != null)
		{
			SetEnabled(res.Value);
		}
	}

	protected virtual void SetEnabled(bool bEnabled)
	{
		if (bEnabled)
		{
			GetTargetGameObject().SetActive(bEnabled);
		}
		else
		{
			switch (m_eDisableMode)
			{
				case DISABLE_MODE.GameObjectDisable: GetTargetGameObject().SetActive(bEnabled); break;
				case DISABLE_MODE.GameObjectDestroy: Destroy(GetTargetGameObject()); break;
				default: break;
			}
		}
	}

	public bool? IsFeatureEnabled()
	{
		bool bFeatureEnabled = IsFeatureEnabled(m_eFeature, GetData());

		bool? bEnable = null;

		if (m_bEnable)
		{
			if (bFeatureEnabled)
			{
				bEnable = true;
			}
			else
			{
				bEnable = false;
			}

		}
		else
		{
			if (bFeatureEnabled)
			{
				bEnable = false;
			}
			else
			{

			}
		}

		return bEnable;
	}

	public string GetData()
	{
		string res = m_sData;

		if (m_eFeature == FEATURE.SegmentSystem)
		{
			if (res != null && res.Contains("."))
			{
				//evaluate it
				object eval = Solmevio.RenrenorEval.Eval(res, Solmevio.RenrenorEval.EVAL_OPTIONS.IgnoreErrors);

				if (eval is string)
				{
					res = eval.ToString();
				}
			}

		}

		return res;
	}

	public static bool IsFeatureEnabled(FEATURE eFeature, string sData = null)
	{
		bool bRes = false;

		switch (eFeature)
		{
			case FEATURE.Bemobi: bRes = GameUtility.IsBemobiBuild(); break;
			case FEATURE.AlternativeStores: bRes = GameUtility.IsAlternativeStores(); break;
			case FEATURE.StoreIAP: bRes = GameUtility.HasShoppingIAP(); break;
			case FEATURE.Facebook: bRes = GameUtility.HasFacebook(); break;
			case FEATURE.WebPlatform: bRes = GameUtility.IsWebPlatform(); break;
            case FEATURE.Debug:
#if DEBUG_ENABLED
                bRes =  true;
#else
                bRes = false;
#endif
                break;
			case FEATURE.SegmentSystem: bRes = Solmevio.PlayerSegmentSystem.PlayerSegmentSystem.HasTag(sData); break;
		}

		return bRes;
	}
}
