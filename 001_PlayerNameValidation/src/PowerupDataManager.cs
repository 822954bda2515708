/*
 * Holds one PowerupItem per PowerUpName other than None. Each item pairs its static definition
 * read from downloaded XML (pItemData) with the player's saved progress (pItemSave). Construction
 * builds the items, loads the XML, clamps saved levels into the defined range, reads the local
 * save and then runs the initialization callbacks; a later PowerupInfo download repeats that load.
 * Buying and rewards raise levels or quantities, and every level or amount trigger causes an
 * immediate save. SaveDataManager reads and restores the save half through the IPlayerDataSave
 * methods.
 */
using UnityEngine;
using System.Collections.Generic;

using Solmevio.Patterns;
using Solmevio.Trigger;
using static PowerupData;

public class PowerupDataManager : SingletonClass<PowerupDataManager>, IPlayerDataSave {
	// Nested classes/////////////////////////////////////////////////////////////////
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
	public class PowerupItem {
		/// <summary>
		/// This stays null until XML data for the powerup has been loaded, while the save half
		/// starts at level 0 and quantity 0.
		/// </summary>
		public PowerupXmlReader.Item	pItemData;
		public JsonSerializer.Item		pItemSave;

		public PowerupItem( PowerUpName eName) {
			pItemSave = new JsonSerializer.Item( eName, 0, 0);
		}

		public PowerUpName PowerUpName { get { return pItemData.PowerupName; } }
		public int MaxLevel { get { return pItemData.MaxLevel; } }
		public int Quantity { get { return pItemSave.Quantity; } }
		/// <summary>
		/// Items without XML data count as neither consumable nor upgradable.
		/// </summary>
		public bool Consumable { get { return (pItemData != null && pItemData.Category == Category.Consumable); } }
		public bool Upgradable {
			get {
				bool	bIsUpgradable = false;
				if ( pItemData != null) {
					switch ( pItemData.Category) {
						case Category.Upgradable:	{ bIsUpgradable = true; break; }
						// Permanent items level up like upgradable ones, so buying one raises its
						// level.
						case Category.Permanent:	{ bIsUpgradable = true; break; }
						default:					{ bIsUpgradable = false; break; }
					}
				}
				return bIsUpgradable;
			}
		}

		public bool Unlocked { get { return pItemSave.Unlocked; } }

		public bool CanConsume() {
			// Non-consumables can always be used; consumables depend on the save's CanUse.
			if ( !Consumable) return true;
			return pItemSave.CanUse;
		}

		public bool IsMaxLevel() {
			bool	bIsMax = false;
			if ( pItemSave != null) {
				if ( pItemSave.CurrentLevel >= MaxLevel) {
					bIsMax = true;
				}
			} else {
				bIsMax = false;
			}
			return bIsMax;
		}

		public void Consume() {
			if ( !Consumable) return;
			// The quantity never drops below zero, and non-consumables are left unchanged.
			pItemSave.Quantity = ( pItemSave.Quantity > 0) ? pItemSave.Quantity - 1 : 0;
		}

		public void AddItemAmount( int iAmount) {
			pItemSave.Quantity += iAmount;

			// The manager listens for this event and saves at once, so every change to the amount
			// is persisted.
			RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPowerupDataAddAmount, new System.Object[] { pItemSave});
		}
		
		public PowerupXmlReader.ItemLevel GetItemLevel() {
			return GetItemLevel( pItemSave.CurrentLevel );
		}

		/// <summary>
		/// For upgradable items, the entry for the next level is the one being bought; other items
		/// are priced at their current level.
		/// </summary>
		public PowerupXmlReader.ItemLevel GetItemLevelBuy() {
			PowerupXmlReader.ItemLevel	pItemLevel = null;
			if ( Upgradable) {
				pItemLevel = GetItemLevelNext();
			} else {
				pItemLevel = GetItemLevel();
			}
			return pItemLevel;
		}

		public PowerupXmlReader.ItemLevel GetItemLevelNext() {
			return GetItemLevel( pItemSave.CurrentLevel + 1 );
		}

		/// <summary>
		/// Returns the first entry whose ObsLevel equals the index, or null when there is no XML
		/// data or no matching entry. On Cyvoria and alternative-store builds, IAP-priced entries
		/// are skipped. For example, if level 2 lists an IAP entry and then a coin entry, those
		/// builds get the coin entry.
		/// </summary>
		public PowerupXmlReader.ItemLevel GetItemLevel( int iLevelIndex) {
			if ( pItemData == null || pItemData.ItemLevelList == null) {
				return null;
			}

			for ( int i = 0; i < pItemData.ItemLevelList.Length; i++) {
				PowerupXmlReader.ItemLevel	pItemLevel = pItemData.ItemLevelList[i];
				if ( pItemLevel.ObsLevel == iLevelIndex) {
					if ( GameUtility.IsCyvoriaBuild() || GameUtility.IsAlternativeStores()) {
						if ( pItemLevel.CurrencyType == SHOP_ITEM_CURRENCY.IAP) {
							continue;
						} else {
							return pItemLevel;
						}
					} else {
						return pItemLevel;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Collects every entry for the level, keeping ad-priced entries only when an ad may be
		/// shown for this powerup's name.
		/// </summary>
		public List<PowerupXmlReader.ItemLevel> GetItemLevels( int iLevelIndex) {
			bool						bCanShowAds = AdSystemHelper.CanShowEvent( this.PowerUpName.ToString(), true);
			List<PowerupXmlReader.ItemLevel>	vItemLevels = new List<PowerupXmlReader.ItemLevel>();
			for ( int i = 0; i < pItemData.ItemLevelList.Length; i++) {
				if ( pItemData.ItemLevelList[i].ObsLevel == iLevelIndex) {
					if ( pItemData.ItemLevelList[i].CurrencyType != SHOP_ITEM_CURRENCY.ADS || ( pItemData.ItemLevelList[i].CurrencyType == SHOP_ITEM_CURRENCY.ADS && bCanShowAds)) {
						vItemLevels.Add( pItemData.ItemLevelList[i]);
					}
				}
			}
			return vItemLevels;
		}

		public string DebuggerDisplay {
			get {
				return string.Format( "{0} (x{1})", this.PowerUpName.ToString(), this.Quantity.ToString());
			}
		}
	}
	// ///////////////////////////////////////////////////////////////////////////////
	// Constants /////////////////////////////////////////////////////////////////////
	const string				FileName = "RenrenorPowerupData";

	// Vars //////////////////////////////////////////////////////////////////////////
	PowerupXmlReader			m_pDataXmlReader;

		PowerupXmlReader		DataReader {
			get { return m_pDataXmlReader; }
			set { m_pDataXmlReader = value; }
		}

	// JsonSerializer
	JsonSerializer				m_pDataJsonSerializer;

		JsonSerializer			DataSerializer {
			get {
				// The serializer is created lazily, so this property never returns null.
				if ( m_pDataJsonSerializer == null) { m_pDataJsonSerializer = new JsonSerializer(); }
				return m_pDataJsonSerializer;
			}
			set { m_pDataJsonSerializer = value; }
		}

	// PowerupItem Dictionary (PowerupXmlReader + JsonSerializer), keyed by PowerupName
	Dictionary< PowerUpName, PowerupItem>	m_pPowerupItem;

		public Dictionary< PowerUpName, PowerupItem>	PowerupItemDictionary {
			get { return m_pPowerupItem; }
			set { m_pPowerupItem = value; }
		}

	bool						m_bInitialized = false;
	System.Action				m_pOnInitialize;

	// Const/Dest ////////////////////////////////////////////////////////////////////
	public PowerupDataManager() {
		Initialize();
	}

	public void Initialize() {
		PowerupItemDictionary = new Dictionary< PowerUpName, PowerupItem>();
		// None is left out, so looking up None fails with a missing-key error.
		PowerUpName[]	vItems = System.Enum.GetValues( typeof( PowerUpName)) as PowerUpName[];
		foreach ( PowerUpName ePowerupName in vItems) {
			if ( ePowerupName == PowerUpName.None) continue;
			PowerupItemDictionary.Add( ePowerupName, new PowerupItem( ePowerupName));
		}
		// Xml Data
		LoadXmlData();

		// Level and amount events share one handler, which saves.
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnDataDownloadFinish, OnFileDownloaded);
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupDataAddLevel, OnPowerupDataAddLevel);
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupDataAddAmount, OnPowerupDataAddLevel);
	}

	// Methods ////////////////////////////////////////////////////////////////////
		#region OnTriggerEvent

		protected void OnFileDownloaded( RenrenorTriggerEvent pEvent) {
			GameDataDownloader.FILES	eFile = pEvent.GetParam<GameDataDownloader.FILES>( 0);
			// Only the powerup definition file reloads data, and its text replaces the reader even
			// when one is already loaded.
			if ( eFile == GameDataDownloader.FILES.PowerupInfo) {
				LoadXmlData( GameDataDownloader.GetInstance().GetFile( eFile));
			}
		}

		protected void OnPowerupDataAddLevel( RenrenorTriggerEvent pEvent) {
			Save();
		}

		#endregion OnTriggerEvent

		#region Initialize

		public void RegisterInitializeCallback( System.Action pAction) {
			m_pOnInitialize += pAction;
			// A callback registered after initialization runs at once and stays registered, so it
			// also runs after every later load.
			if ( Initialized) pAction();
		}

		public void OnInitialize() {
			this.Initialized = true;
			if ( m_pOnInitialize != null) m_pOnInitialize();
		}

		#endregion Initialized

		#region Load

		public void LoadXmlData() {
			// load local
			if (DataReader == null)
    			LoadXmlData( GameDataDownloader.GetInstance().GetFile( GameDataDownloader.FILES.PowerupInfo));
		}

		public void LoadXmlData( string sXml) {
			// If parsing fails, no items get definitions, but the local save is still read and
			// initialization still fires.
			DataReader = PowerupXmlReader.Load( sXml);

			if ( DataReader != null) {
				foreach ( PowerupXmlReader.Item pItem in DataReader.ItemList) {
					PowerupItemDictionary[pItem.PowerupName].pItemData = pItem;
					ValidateLevels( pItem.PowerupName);
				}
			}

			// load local save
			LoadLocal();

			// This runs on every load, not only the first, so the callbacks run again on each
			// reload.
			OnInitialize();
		}

		public void LoadJsonSave( string sJson) {
			DataSerializer = JsonSerializer.Load( sJson);

			if ( DataSerializer == null) {
				return;
			}
			LoadJsonSave( DataSerializer);
		}

		public void LoadJsonSave( JsonSerializer pPowerupData) {
			DataSerializer = pPowerupData;

			if ( DataSerializer == null || DataSerializer.ItemList == null) {
				return;
			}

			foreach ( JsonSerializer.Item pItemSave in DataSerializer.ItemList) {
				// Saved entries for unknown names are ignored. Each loaded entry replaces the
				// item's save object and is then clamped.
				if ( !PowerupItemDictionary.ContainsKey( pItemSave.PowerupNameEnum)) continue;
				PowerupItemDictionary[pItemSave.PowerupNameEnum].pItemSave = pItemSave;
				ValidateLevels( pItemSave.PowerupNameEnum);
			}

		}

		#endregion Load

	void ValidateLevels( PowerUpName ePowerupName) {
		PowerupXmlReader.Item	pItemXml	= PowerupItemDictionary[ePowerupName].pItemData;
		JsonSerializer.Item		pItemSave	= PowerupItemDictionary[ePowerupName].pItemSave;

		if ( pItemSave == null || pItemXml == null) return;

		// Level Limits
		int	iMinLevel	= pItemXml.StartLevel;
		int	iMaxLevel	= pItemXml.MaxLevel;
		// Clamps the level into StartLevel..MaxLevel: with 1 and 5, a saved 0 becomes 1 and a
		// saved 7 becomes 5.
		pItemSave.CurrentLevel = ( pItemSave.CurrentLevel < iMinLevel) ? iMinLevel : pItemSave.CurrentLevel;
		pItemSave.CurrentLevel = ( pItemSave.CurrentLevel > iMaxLevel) ? iMaxLevel : pItemSave.CurrentLevel;
	}

	#region Interface Methods

	public PowerupItem GetPowerupByName( PowerUpName eName) {
		return PowerupItemDictionary[eName];
	}

	// ITEM LEVEL //
	public PowerupXmlReader.ItemLevel GetCurrentItemLevel( PowerUpName eName) {
		return PowerupItemDictionary[eName].GetItemLevel();
	}

	// CATEGORY //
	public List<PowerupItem> GetPowerupsByCategory( Category eCategory) {
		List< PowerupItem>	vList = new List< PowerupItem>();
		foreach ( KeyValuePair<PowerUpName, PowerupItem> kvp in PowerupItemDictionary) {
			// Items without XML data are never returned, and the order follows dictionary
			// enumeration.
			if ( kvp.Value.pItemData != null && kvp.Value.pItemData.Category == eCategory) {
				vList.Add( kvp.Value);
			}
		}
		return vList;
	}

	#endregion Interface Methods

	#region IPlayerDataSave

	void UpdateDataSave() {
		List<JsonSerializer.Item>	vPowerupDataList = new List<JsonSerializer.Item>();
		foreach ( KeyValuePair<PowerUpName, PowerupItem> kvp in PowerupItemDictionary) {
			// Every item is written, including ones never saved before, and each entry carries
			// only level and quantity.
			vPowerupDataList.Add( new JsonSerializer.Item( kvp.Key, kvp.Value.pItemSave.CurrentLevel, kvp.Value.pItemSave.Quantity));
		}
		DataSerializer = new JsonSerializer();
		DataSerializer.ItemList = vPowerupDataList.ToArray();
	}

	public void Save() {
		UpdateDataSave();
		// The data is always rebuilt from the items before writing, so the stored data matches the
		// current state.
		DataSerializer.Save();
	}

	public string SaveName { get { return FileName; } }
	public bool Initialized { get { return m_bInitialized; } set { m_bInitialized = value; } }

	public void LoadLocal() {
		// Reads the stored data and lets LoadJsonSave spread it over the items.
		LoadJsonSave( DataSerializer.Load());
	}

	public System.Object Serialize() {
		UpdateDataSave();
		// Returns a freshly rebuilt serializer, which SaveDataManager stores in its Data object.
		return DataSerializer;
	}

	public void Clear() {
		DataSerializer.Clear();

		if ( DataReader != null) {
			foreach ( PowerupXmlReader.Item pItem in DataReader.ItemList) {
				// Only items present in the XML get their save reset to level 0 and quantity 0.
				PowerupItemDictionary[pItem.PowerupName].pItemSave = new JsonSerializer.Item( pItem.PowerupName, 0, 0);
			}
		}
	}

	public void LoadFromJson( System.Object sObj) {
		if ( sObj != null) {
			JsonSerializer	pSave = (JsonSerializer) sObj;
			LoadJsonSave( pSave);
		}
	}
	
	#endregion IPlayerDataSave

	public void BuyPowerup( PowerupItem pPowerup, System.Action<bool> OnPowerupBought = null) {
		if ( pPowerup != null) {
			bool	bCanBuy = true;
			if ( pPowerup.Upgradable) {
				int	iPowerupCurrentLevel	= pPowerup.pItemSave.CurrentLevel;
				int	iPowerupMaxLevel		= pPowerup.MaxLevel;
				// An upgradable item already at its maximum level is refused without any charge.
				if ( iPowerupCurrentLevel >= iPowerupMaxLevel) {
					bCanBuy = false;
				} else {
					bCanBuy = true;
				}
			} else {
				bCanBuy = true;
			}

			if ( bCanBuy) {
				PowerupXmlReader.ItemLevel	pItemLevel = pPowerup.GetItemLevelBuy();
				// Currency is spent only when a Wallet instance exists, at the price of the level
				// entry being bought.
				if ( SingletonComponent<Wallet>.HasInstance()) {
					Wallet.UseCurrency( pItemLevel.CurrencyType, pItemLevel.ObsPrice);
				}

				if ( pPowerup.Upgradable) {
					pPowerup.pItemSave.AddItemLevel( 1);
				} else {
					if ( pPowerup.Consumable) {
						// AddItemAmount raises the amount trigger, which saves the data.
						pPowerup.AddItemAmount( 1);
					} else {
						// Any other category reports false and fires no bought event.
						bCanBuy = false;
					}
				}

				if ( bCanBuy) {
					RenrenorTriggerManager.TriggerEvent( GAME_TRIGGER.OnPowerupBought, new System.Object[] { pPowerup});
				}
			}

			// The callback receives the final outcome, and a null powerup reports false.
			if ( OnPowerupBought != null) OnPowerupBought( bCanBuy);
		} else {
			if ( OnPowerupBought != null) OnPowerupBought( false);
		}
	}

	public List<PowerupItem> GetUpgradablePowerupItem() {
		List< PowerupItem>	mItems = GetPowerupsByCategory( Category.Upgradable);
		// Upgradable items come before permanent ones.
		mItems.AddRange( GetPowerupsByCategory( Category.Permanent));
		return mItems;
	}

	public void AddReward( GameRewardData pRewardData) {
		GameRewardDataItem[] pRewards = pRewardData.GetRewardsAll() as GameRewardDataItem[];
		// If the rewards are not a GameRewardDataItem array, nothing is added.
		if ( pRewards != null) {
			for ( int i = 0; i < pRewards.Length; i++) {
				AddReward( pRewards[i]);
			}
		}
	}

	public void AddReward( GameRewardDataItem pRewardDataItem) {
		if ( pRewardDataItem != null && pRewardDataItem.IsRewardType<PowerUpName>()) {
			PowerUpName		ePowerUp 	= pRewardDataItem.GetRewardEnum<PowerUpName>();
			int 			iAmount		= pRewardDataItem.GetAmount();
			PowerupItem		pPowerup	= GetPowerupByName( ePowerUp);
			if ( pPowerup != null) {
				// Consumables gain quantity; all other powerups gain that many levels.
				if ( pPowerup.Consumable) {
					pPowerup.AddItemAmount( iAmount);
				} else {
					pPowerup.pItemSave.AddItemLevel( iAmount);
				}
			}
		}
	}

	public PowerupItem[] GetGameplayPowerups() {
		List<PowerupDataManager.PowerupItem>	vAvailablePowers	= new List<PowerupDataManager.PowerupItem>( 4);
		List<PowerupDataManager.PowerupItem>	vUnavailablePowers	= new List<PowerupDataManager.PowerupItem>( 4);
		List<PowerupDataManager.PowerupItem>	vConsumableList		= GetPowerupsByCategory( Category.Consumable);
		for ( int i = 0; i < vConsumableList.Count; i++) {
			// Only consumables that are enabled and offered in game are listed. Usable ones come
			// first in category order, followed by unusable ones.
			if ( vConsumableList[i].pItemData.Enabled && vConsumableList[i].pItemData.CanOfferInGame) {
				if ( vConsumableList[i].CanConsume()) {
					vAvailablePowers.Add( vConsumableList[i]);
				} else {
					vUnavailablePowers.Add( vConsumableList[i]);
				}
			}
		}
		// Unavailable powers are sorted by price, cheaper first
		vUnavailablePowers.Sort(
			delegate( PowerupItem p1, PowerupItem p2) {
				// Compares the price at each item's current level, so prices of 300 and 100 put
				// the 100 item first.
				return p1.GetItemLevel().ObsPrice.CompareTo( p2.GetItemLevel().ObsPrice);
			}
		);
		vAvailablePowers.AddRange( vUnavailablePowers);

		// On the transitory platform, SuperStart is withheld until the MotorJetpack_Intro tutorial
		// is completed.
		if ( PlatformManager.NextPlatform != null && PlatformManager.NextPlatform.PlatformName == "PlatformTransitory") {
			string sStageTag = "MotorJetpack_Intro";
			if ( !Profile.IsTutorialCompleted( sStageTag)) {
				int	iIndex = vAvailablePowers.FindIndex( delegate( PowerupItem obj) {
					return obj.PowerUpName == PowerUpName.SuperStart;
				});
				if ( iIndex != -1) vAvailablePowers.RemoveAt( iIndex);
			}
		}

		return vAvailablePowers.ToArray();
	}

	}
