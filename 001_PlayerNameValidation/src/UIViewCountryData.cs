/*
 * Shows one country's name, flag, medal counts and rank as a pooled list row. SetData fills the
 * labels and passes the country id to SetCountryId, which either loads the flag at once or, when a
 * flag widget exists, arms a countdown that LateUpdate runs down only while the widget is visible.
 * LoadFlagTexture builds the flag URL from server defs and starts a cached download. Despawning
 * passes null to SetData, which clears the flag texture.
 */
using Solmevio.Spawnpool;
using Solmevio.Utils;
using UnityEngine;

public class UIViewCountryData : AutoReferenceMonoBehaviour, IPoolObject, INamedObject
{
	[SerializeField]
	protected UIRenrenorLabel	m_labelName;

	[SerializeField]
	protected UITexture		m_textureFlag;

	[SerializeField]
	protected UILabel	m_labelGoldMedals;

	[SerializeField]
	protected UILabel	m_labelSilverMedals;

	[SerializeField]
	protected UILabel	m_labelBronzeMedals;

	[SerializeField]
	protected UILabel	m_labelRank;

	[SerializeField]
	protected UIRenrenorSprite	m_spriteSelected;

	[SerializeField]
	protected GameObject		m_pHideContent;

	protected UIWidget			m_pContent;

	protected CountryData		m_pData;

	protected int			m_iCountryId;
	protected UIWidget				m_pHideContentParent;
	/// <summary>
	/// Counts the visible LateUpdate frames left before the flag downloads; 0 means no download is
	/// pending.
	/// </summary>
	protected int					m_iNeedsFlagUpdate;

	protected void Awake()
	{
		m_pContent = m_textureFlag;

		if (m_pHideContent != null)
		{
			// Deactivating the object first keeps GetComponentInParent from returning a widget on
			// the object itself, so the lookup finds an ancestor; the original active state is
			// then restored.
			bool bActive = m_pHideContent.gameObject.activeSelf;

			m_pHideContent.gameObject.SetActive(false);

			m_pHideContentParent = m_pHideContent.GetComponentInParent<UIWidget>();

			m_pHideContent.gameObject.SetActive(bActive);
		}
	}

	protected void LateUpdate()
	{
		//flag files are triggering a webgl error for some reason (firefox windows at least)
		//that crashes the entire web player
		//so, now we do a manual check here to control it
		//the flag is only loaded some frames after the content is visible,
		//that is why SetCountryId sets m_iNeedsFlagUpdate
		if (m_pContent != null)
		{
			if (m_pContent.isVisible && m_iNeedsFlagUpdate > 0)
			{
				// With the value 2 set by SetCountryId, the flag loads on the second LateUpdate in
				// which the widget is visible.
				if ((m_iNeedsFlagUpdate -= 1) <= 0)
				{
					LoadFlagTexture();
				}
			}

			if (m_pHideContent != null)
			{
				// Each frame, the hidden content follows the visibility of its parent widget.
				m_pHideContent.gameObject.SetActive(m_pHideContentParent.isVisible);
			}
		}
	}

	public CountryData GetCountryData()
	{
		return m_pData;
	}

	public void SetData(CountryData pData)
	{
		m_pData = pData;

		if (m_pData != null)
		{
			int iLokakiName = m_pData.NameLokakiId;
			SetName(iLokakiName);

			// Medals must hold "gold", "silver" and "bronze" keys.
			int iGoldMedals = m_pData.Medals["gold"];
			int iSilverMedals = m_pData.Medals["silver"];
			int iBronzeMedals = m_pData.Medals["bronze"];

			SetGoldMedals(iGoldMedals);
			SetSilverMedals(iSilverMedals);
			SetBronzeMedals(iBronzeMedals);

			int iRank = m_pData.Rank;
			SetRank(iRank);

			SetCountryId(m_pData.Id);
		}
		else
		{
			if (m_textureFlag != null)
			{
				m_textureFlag.mainTexture = null;
			}
		}
	}

	public void SetName(int iLokakiName)
	{
		if (m_labelName != null)
		{
			m_labelName.LokakiID = iLokakiName;
		}
	}

	public string GetName()
	{
		string sName = string.Empty;

		if (m_labelName != null)
		{
			sName = m_labelName.processedText;
		}

		return sName;
	}

	public void SetGoldMedals(int iAmount)
	{
		if (m_labelGoldMedals != null)
		{
			m_labelGoldMedals.text = iAmount.ToString();
		}
	}

	public void SetSilverMedals(int iAmount)
	{
		if (m_labelSilverMedals != null)
		{
			m_labelSilverMedals.text = iAmount.ToString();
		}
	}

	public void SetBronzeMedals(int iAmount)
	{
		if (m_labelBronzeMedals != null)
		{
			m_labelBronzeMedals.text = iAmount.ToString();
		}
	}

	public void SetRank(int iRank)
	{
		if (m_labelRank != null)
		{
			m_labelRank.text = iRank.ToString();
		}
	}

	public void SetCountryId(int iId)
	{
		m_iCountryId = iId;

		// Without a flag widget there is no visibility to wait on, so the load runs at once; it
		// then only resolves a name when the data is missing.
		if (m_pContent == null)
		{
			LoadFlagTexture();
		}
		else
		{
			m_iNeedsFlagUpdate = 2;
		}
	}

	public void SetSelected(bool bSelected)
	{
		if (m_spriteSelected != null)
		{
			m_spriteSelected.gameObject.SetActive(bSelected);
		}
	}

	protected void LoadFlagTexture()
	{
		m_iNeedsFlagUpdate = 0;

		//load the source from the web using the Country ID from GameServerDefs
		if (m_textureFlag != null)
		{
			string sFlagUrl = GameServerDefs.GetData().GetFlagsUrl ();
			if( !string.IsNullOrEmpty( sFlagUrl ) )
			{
				string sUrl;

				string sFile;

				//first tries to load it from th Country Data, 
				//if nothing is found, gets it from the GameDataReaderUtility by its Id
				if (m_pData != null && !string.IsNullOrEmpty(m_pData.Flag))
				{
					sFile = m_pData.Flag;
				}
				else
				{
					sFile = GameDataReaderUtility.GetCountryFlagResourceName(m_iCountryId);
				}

				// The server URL carries a %FlagName% placeholder, which is replaced by the file
				// name.
				sUrl = sFlagUrl.Replace ("%FlagName%", sFile);

				bool bCache = true;
				Solmevio.Web.ImageToDownload game_object_loader = new Solmevio.Web.ImageToDownload( m_textureFlag.gameObject, sUrl, null, null, bCache );
				GameUtility.StartImageDownloadWithGif( game_object_loader, true );
			}
		}

		// Rows set only by id take their name from the id lookup instead of from country data.
		if (m_pData == null)
		{
			int iLokakiName = GameDataReaderUtility.GetCountryLokakiId(m_iCountryId);
			SetName( iLokakiName );
		}
	}

	#region IPoolObject

	private Solmevio.Spawnpool.IPool m_pPool;
	public Solmevio.Spawnpool.IPool PoolOwner { get { return m_pPool; } set { m_pPool = value; } }

	public void OnDespawn()
	{
		// Clearing the data on despawn drops the flag texture, so a reused row does not show the
		// previous country's flag.
		SetData( null );
	}

	public void OnDespawnIn(float fTime)
	{
	}

	public void OnSpawn()
	{
	}

	#endregion
}
