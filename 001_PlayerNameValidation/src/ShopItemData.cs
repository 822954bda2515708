/*
 * Holds one shop entry read from an XML node: ID, order, price, currency, product name, a reward
 * list parsed from JSON, a segment tag, localization ids, ad and view data and two badge flags.
 * Most derived values scan that reward list: GetQuantityHC finds the hard currency amount,
 * GetFreeAmount compares the price against the cheapest IAP pack's cost per unit, and
 * ReplaceValues puts both into placeholder tags of localized text. SetXmlNode has to run before
 * the getters return parsed data, and CompareTo sorts entries by order, then ID.
 */
using UnityEngine;
using System;
using System.Xml;
using Solmevio.Xml.Schema;
using Solmevio.Xml;
using Solmevio.XML;
using Solmevio.Localization;
using Solmevio.Store;
using Solmevio.Utils;
using Solmevio.Patterns;
using System.Text;
using Solmevio.PlayerSegmentSystem;
using Solmevio.Utils.Extensions;

[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
public class ShopItemData : BaseXMLData, IComparable<ShopItemData>
{
#region Schema Data
	/// <summary>
	/// Core values sit in anti-cheat obscured types; the getters below hand them back as plain int,
	/// float, string and bool.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iID;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_iOrder;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString m_sName;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString m_sOfferProductName;
	
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString m_sCarrierName;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString m_sCarrierOfferName;
	
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool m_bDiscountEnabled;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredString m_sData;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_fPrice;
	private SHOP_ITEM_CURRENCY m_eCurrency;
	
	/// <summary>
	/// Parsed from the reward JSON; GetQuantityHC, GetPowerupReward, ReplaceValues and
	/// DoCollectReward all work on it.
	/// </summary>
	protected GameRewardData m_pRewardData;
	/// <summary>
	/// Player segment tag; null or empty never marks the item unavailable.
	/// </summary>
	protected string m_sSegmentTarget;
	
	protected int m_iLokakiIdName;
	protected int[] m_vLokakiIdDescription;
	
	protected string m_sAdName;
	protected string[] m_vViewData;
	
	protected bool m_bBestValue;
	protected bool m_bMostPopular;
#endregion

	/// <summary>
	/// Cache for GetFreeAmount; null until the first call computes it.
	/// </summary>
	protected int? m_iFreeAmount;
	
	public ShopItemData() : base()
	{
	}
	
	public int GetId()
	{
		return m_iID;
	}
	
	public int GetOrder()
	{
		return m_iOrder;
	}
	
	public float GetPrice()
	{
		return m_fPrice;
	}
	
	public string GetProductName()
	{
		// Product name and name are the same value; GetStoreProduct looks the store product up by
		// it.
		return this.GetName();
	}
	
	public string GetName()
	{
		return m_sName;
	}
	
	public string GetOfferProductName()
	{
		return m_sOfferProductName;
	}
	
	public string GetCarrierName()
	{
		return m_sCarrierName;
	}
	
	public string GetCarrierOfferName()
	{
		return m_sCarrierOfferName;
	}
	
	public string GetData()
	{
		return m_sData;
	}
	
	public SHOP_ITEM_CURRENCY GetItemCurrency()
	{
		return m_eCurrency;
	}

	public string[] GetViewDatas()
	{
		return m_vViewData;
	}

	public string GetViewData(int iIndex)
	{
		// A missing array or an index out of range yields an empty string instead of throwing.
		if(m_vViewData == null || iIndex < 0 || iIndex >= m_vViewData.Length)
		{
			return string.Empty;
		}
		
		return m_vViewData[iIndex];
	}

	public string GetAdName()
	{
		return m_sAdName;
	}

	public bool IsMostPopular()
	{
		return m_bMostPopular;
	}

	public bool IsBestValue()
	{
		return m_bBestValue;
	}

	#region Read Data
	/// <summary>
	/// read one data line from save file
	/// </summary>
	/// <param name="pNode"></param>
	public override void SetXmlNode(XmlNode pNode)
	{
		base.SetXmlNode(pNode);
		
		// With a null node only the base call runs, and every field keeps its previous value.
		if(pNode != null)
		{
			m_iID = GetIntAttribute("id");
			m_fPrice = GetFloatAttribute("price");
			m_iOrder = GetIntAttribute("order");

			string sCurrency = GetStringAttribute("currency", null);
			m_eCurrency = RenrenorGeneralUtility.ConvertEnum<SHOP_ITEM_CURRENCY>(sCurrency);

			m_sName = GetStringAttribute("product_name", null);
			m_sData = GetStringAttribute("data", null);

			m_pRewardData = new GameRewardData();
            // Rewards come as a JSON string from the child element named after RewardType.Reward.
            string sRewards = GetString(RewardType.Reward.ToString(), null);
			m_pRewardData.FromJson(sRewards);

			m_sSegmentTarget = GetString(RewardType.SegmentTarget.ToString(), null);
			
			m_iLokakiIdName = GetInt(RewardType.LokakiName.ToString());
			m_vLokakiIdDescription = GetIntArray(RewardType.LokakiDescription.ToString());
			
			m_sAdName = GetString(RewardType.AdName.ToString(), null);
			m_vViewData = GetStringArray(RewardType.ViewData.ToString(), null);
			
			// Badge flags are set by the presence of their elements alone, not by any value inside
			// them.
			m_bBestValue = HasNode(RewardType.BestValue.ToString());
			m_bMostPopular = HasNode(RewardType.MostPopular.ToString());
		}
	}
	#endregion

	public bool IsUnavailableBySegment()
	{
		// An empty target keeps the item available; otherwise the player must carry the segment
		// tag.
		if(!string.IsNullOrEmpty(m_sSegmentTarget))
		{
			if(!PlayerSegmentSystem.HasTag(m_sSegmentTarget))
			{
				return true;
			}
		}
		return false;

	}
	
	public RenrenorStoreProduct GetStoreProduct()
	{
		RenrenorStoreProduct pProduct = null;
		// Returns null when the name is empty or no store manager is present.
		if(!string.IsNullOrEmpty(this.GetProductName()))
		{
			RenrenorStoreManager pStore = RenrenorDirect.Store;
			if(pStore != null)
			{
				pProduct = pStore.GetProductByName(this.GetProductName());
			}
		}
		
		return pProduct;
	}
	
	/// <summary>
	/// Get the free quantity added to a deal. The calculation is based on the cheapest pack
	/// </summary>
	/// <returns>Free amount</returns>
	public int GetFreeAmount()
	{
		int iFreeAmount = 0;
		// Computed on the first call only; later calls return the cached value.
		if(!m_iFreeAmount.HasValue)
		{
			// Non-IAP items cache and return 0.
			if(IsIAPPack())
			{				
				ShopItemData pCheapestPack = GameUtility.GetCheaperIapPack();
				// The cheapest pack is the reference rate itself, so it has no free amount.
				if(pCheapestPack.GetId() == GetId()) //If the pack is the default one just return 0
				{
					iFreeAmount = 0;
				}
				else 
				{
					//Find out the cost of each HC of the cheapest pack
					float fDefaultPackPrice =  pCheapestPack.GetPrice();
					int iDefaultPackHCQtd = pCheapestPack.GetQuantityHC();					
					// Example: the cheapest pack at $1.00 for 128 HC gives 0.0078125 per HC; a
					// $5.00 pack buys CeilToInt(640) = 640 HC at that rate, so if it grants 800 HC
					// the free amount is 160.
					float fDefaultHCPrice = fDefaultPackPrice / iDefaultPackHCQtd;
					
					//Find out how many HC we could buy with this pack based on the cheaper pack
					//This quantity will be the default quantity when considering any kind of bonus
					int iDefaultQtdOfHC = Mathf.CeilToInt(GetPrice() / fDefaultHCPrice);
					
					//Let say the CheapestPack said we could buy 1200 HC for $3.00, base on the 1500 HC pack...
					//We will substract the default amount of HC (e.g.: 1200) from the amount of the pack
					//This result (E.g.: 1500 HC - 1200 HC) will be the calculated free HC pack 
					iFreeAmount = this.GetQuantityHC() - iDefaultQtdOfHC;
				}
			}			
			// Stored once, so HasFreeAmount and ReplaceValues reuse it without another pack
			// lookup.
			m_iFreeAmount = iFreeAmount;
		}
		else
		{
			iFreeAmount = m_iFreeAmount.Value;
		}
		return iFreeAmount;
	}
	
	public bool HasFreeAmount()
	{
		return GetFreeAmount() > 0;
	}

	public string GetLocalizedName()
	{
		
		return Lokaki.GetText(m_iLokakiIdName);
	}

	public string GetDescription()
	{	
		// Uses only the first description id, or -1 when the array is missing or empty.
		int iLokakiId = m_vLokakiIdDescription != null && m_vLokakiIdDescription.Length > 0 ? m_vLokakiIdDescription[0] : -1;	//Get the first index
		string sDescription = ReplaceValues( Lokaki.GetText(iLokakiId), true);
		return sDescription;
	}

	public string GetDescriptionFull()
	{
		StringBuilder sbDescription = new StringBuilder(150);
		// Every text, the last included, is followed by a newline before the placeholders are
		// replaced.
		for(int i=0; i<m_vLokakiIdDescription.Length; i++)
		{
			sbDescription.Append(Lokaki.GetText(m_vLokakiIdDescription[i]));
				sbDescription.Append("\n");
		}

		string sDescription = ReplaceValues(sbDescription.ToString(), true);
		return sDescription;
	}
	
	public string ReplaceValues(string sText, bool bWithColor)
	{
		// Every currency placeholder is built from the hard currency reward amount; with none,
		// they all stay empty strings.
		int iAmount = GetQuantityHC();
		float fAmoount = iAmount;
		string sAmount = string.Empty;
		string sFreeAmount = string.Empty;
		string sFinalAmount = string.Empty;	
		string sFreePercentage = string.Empty;	
		string sFreeBonus = string.Empty;	
		string sCurrency = Lokaki.GetEnumLokakiText(SHOP_ITEM_CURRENCY.HARD_CURRENCY);
		
		if(iAmount > 0)
		{
			//Get color
			Color pCurrencyColor = GameUtility.GetEnumColor(SHOP_ITEM_CURRENCY.HARD_CURRENCY);
			
			//Format populated properties that represent currency			
			sAmount = Solmevio.Utils.RenrenorGeneralUtility.ThousandFormat(iAmount, false);
			
			//Set the amount + current HC in balance :D
			int iFinalAmount = iAmount;
			// <FinalAmount> is the pack amount plus the current hard currency balance, or just the
			// pack amount when no wallet exists.
			if(Wallet.HasInstance())
			{
				iFinalAmount += Wallet.CurrentHardCurrency;
			}
			
			sFinalAmount = Solmevio.Utils.RenrenorGeneralUtility.ThousandFormat(iFinalAmount, false);
						
			//Set free amount 
			int iTotalFreeAmount = this.GetFreeAmount();
			sFreeAmount = Solmevio.Utils.RenrenorGeneralUtility.ThousandFormat(GetFreeAmount(), false);

			// Example: 800 HC with 160 free gives 160 / 800 = 0.2; the 0% format scales and rounds
			// it to 20%, and the Replace leaves 20.
			float fCalc = iTotalFreeAmount / fAmoount;
			sFreePercentage = fCalc.ToString("0%").Replace("%", string.Empty);
						
			// Bonus measured against the paid part: 800 / (800 - 160) - 1 = 0.25, shown as 25.
			fCalc = fAmoount / (iAmount -iTotalFreeAmount) - 1;
			sFreeBonus = fCalc.ToString("0%").Replace("%", string.Empty);			
						
			// Each value is coloured on its own, so the template text around it keeps its own
			// colour.
			if(bWithColor)
			{
				sAmount = RenrenorNGUITools.BuildColouredText(sAmount, pCurrencyColor);
				sFreeAmount= RenrenorNGUITools.BuildColouredText(sFreeAmount, pCurrencyColor);
				sFinalAmount = RenrenorNGUITools.BuildColouredText(sFinalAmount, pCurrencyColor);
				sCurrency = RenrenorNGUITools.BuildColouredText(sCurrency, pCurrencyColor);
				sFreePercentage = RenrenorNGUITools.BuildColouredText(sFreePercentage, pCurrencyColor);
				sFreeBonus = RenrenorNGUITools.BuildColouredText(sFreeBonus, pCurrencyColor);
			}			
		}

		//Display string
		string sRewards = string.Empty;
		if(m_pRewardData != null)
		{
			// Rewards are joined into one string with a newline between them.
			sRewards = m_pRewardData.GetRewardsDisplayString("\n", true);		
		}
		
		// Tags missing from the text are left alone; tags present with an empty value are removed.
		sText = sText.Replace("<PackName>", GetLocalizedName()) 			 		 			 //e.g.  Maisie's Backpack
			.Replace("<Amount>", sAmount) 										 			 //e.g.  2,000
			.Replace("<ResourceName>", sCurrency)										 	 //e.g. Gems
			.Replace("<FreeAmount>", sFreeAmount)							 				 //e.g.  500
			.Replace("<FreePercetange>", sFreePercentage)									//e.g.0.2
			.Replace("<FreeBonus>", sFreeBonus)									 			 //e.g.0.2
			.Replace("<FinalAmount>", sFinalAmount)											 //e.g.3,500
			.Replace("<Rewards>", sRewards);
		

		PowerUpName ePowerUp = GetPowerupReward();
		// <PowerupName> is replaced only when a powerup reward exists and the manager knows it;
		// otherwise the tag stays in the text.
		if(ePowerUp != PowerUpName.None)
		{
			PowerupDataManager.PowerupItem pPowerupItem = PowerupDataManager.GetInstance().GetPowerupByName(ePowerUp);
			if(pPowerupItem != null)
			{
				string sPowerupName = Lokaki.GetText(pPowerupItem.pItemData.TitleId);
				sText = sText.Replace("<PowerupName>", sPowerupName);
			}		
		}
		
		return sText;
	}
	

	public int CompareTo(ShopItemData other)
	{
		int iOther = m_iOrder;
		// Ascending by order, then by ID for equal orders, so items with the same order still sort
		// the same way.
		int iComparisonResult = iOther.CompareTo(other.m_iOrder);
		
		if(iComparisonResult == 0)
			iComparisonResult = this.GetId().CompareTo(other.GetId());
		
		return iComparisonResult;
	}
	
	public bool IsPowerupAd()
	{
		bool bPowerupAd = false;
		// Only ad-currency items that also carry a powerup reward count.
		if(m_eCurrency == SHOP_ITEM_CURRENCY.ADS)
		{
			PowerUpName ePowerUp = GetPowerupReward();
			if(ePowerUp != PowerUpName.None)
			{
				bPowerupAd = true;
			}
		}
		return bPowerupAd;
	}
	
	public PowerUpName GetPowerupReward()
	{
		PowerUpName ePowerUp = PowerUpName.None;
		if(m_pRewardData != null)
		{
			object oRewards = m_pRewardData.GetRewardsAll();
			// The reward list comes back as an object and is cast; any other type leaves the
			// result None.
			GameRewardDataItem[] pRewards = oRewards as GameRewardDataItem[];
			if(pRewards != null)
			{
				for(int iRewardIdx=0; iRewardIdx<pRewards.Length; iRewardIdx++)
				{
					GameRewardDataItem pReward = pRewards[iRewardIdx];
					if(pReward != null)
					{
						// The first powerup-typed reward wins; later ones are ignored and null
						// entries are skipped.
						if(pReward.IsRewardType<PowerUpName>())
						{
							ePowerUp = pReward.GetRewardEnum<PowerUpName>();
							break;
						}
					}
				}
			}
		}
		return ePowerUp;
	}
	
	public int GetQuantityHC()
	{
		int iQuantity = 0;
		if(m_pRewardData != null)
		{
			object oRewards = m_pRewardData.GetRewardsAll();
			GameRewardDataItem[] pRewards = oRewards as GameRewardDataItem[];
			if(pRewards != null)
			{
				for(int iRewardIdx=0; iRewardIdx<pRewards.Length; iRewardIdx++)
				{
					GameRewardDataItem pReward = pRewards[iRewardIdx];
					if(pReward != null)
					{
						if(pReward.IsRewardType<SHOP_ITEM_CURRENCY>())
						{
							// Takes the amount of the first hard currency reward; with none, 0 is
							// returned.
							if(pReward.GetRewardEnum<SHOP_ITEM_CURRENCY>() == SHOP_ITEM_CURRENCY.HARD_CURRENCY)
							{
								iQuantity = pReward.GetAmount();
								break;
							}
						}
					}
				}
			}
		}
		return iQuantity;
	}

	public void DoCollectReward()
	{
		if(m_pRewardData != null)
		{
			m_pRewardData.DoCollectSuccess();
		}
	}

	public bool IsIAPPack()
	{
		// Needs both IAP currency and a positive price, so a zero-priced IAP entry is not a pack.
		if(this.GetPrice() > 0 && this.GetItemCurrency() == SHOP_ITEM_CURRENCY.IAP)
		{
			return true;
		}
		return false;
	}
	
	public string DebuggerDisplay
	{
		// Shown by the debugger in place of the object, from the DebuggerDisplay attribute on the
		// class.
		get { return string.Format("Id={0}, ProductName=\"{1}\"", this.GetId(), this.GetProductName()); }
	}
}
