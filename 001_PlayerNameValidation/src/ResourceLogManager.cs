/*
 * Keeps a log of earned and spent resources in a ResourceLogData, tagging each entry with the
 * current UI panel, the session time and a Unix timestamp. The log is saved at every game over,
 * and the powerup manager's purchase trigger adds a spend entry. Loading from storage happens only
 * when the load flag is set, which SaveDataManager does before calling Load.
 */
using UnityEngine;

using Solmevio.Patterns;
using Solmevio.Utils;
using Solmevio.Trigger;
using Solmevio.Debugger;

public class ResourceLogManager : SingletonComponent<ResourceLogManager>, IPlayerDataSave {
	private ResourceLogData m_pResourceLogData;
		/// <summary>
		/// The log data is created lazily, so callers never see null.
		/// </summary>
		public ResourceLogData ResourceLogData{ get { if( m_pResourceLogData == null){ m_pResourceLogData = new ResourceLogData(); } return m_pResourceLogData; } set { m_pResourceLogData = value; } }

	public bool load;

	protected override void Awake () {
		base.Awake ();
		
		// This does nothing unless the load flag was already set on the component.
		Load();

		GameCycle.OnGameOver += GameCycle_OnGameOver;

		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupBought, OnPowerupBought);
	}

	void GameCycle_OnGameOver(){ Save(); }

	void OnApplicationPause ( bool bPaused) {
	}

	/************* INTERFACE IPLAYERDATASAVE ***************/
	public void LoadFromJson( System.Object sObj) {
		if ( sObj != null) {
			// The object must be a ResourceLogData, or the cast fails; null leaves the current log
			// unchanged.
			ResourceLogData	pSave = (ResourceLogData) sObj;
			this.ResourceLogData = pSave;
		}
	}

	public void Save() {
		ResourceLogData.Save();
	}

	public System.Object Serialize() {
		return ResourceLogData;
	}

	public void Clear() {
		ResourceLogData.Clear();
	}
	// Custom Methods ///////////////////////////////////////////////////

	public static void TrackEarnAction( string sItem, string sReason, int iValue, int iCurrentValue) {
		TrackAction( "Earn", sItem, sReason, iValue, iCurrentValue);
	}
	public static void TrackSpentAction( string sItem, string sReason, int iValue, int iCurrentValue) {
		// Spent values are always stored as negative numbers: 5 and -5 both become -5.
		TrackAction( "Spent", sItem, sReason, (iValue < 0) ? iValue : - iValue, iCurrentValue);
	}

	public static void TrackAction( string sAction, string sItem, string sReason, int iValue, int iCurrentValue) {
		// The method is static but writes through the singleton instance, so the manager must
		// exist.
		string sSessionTime = SessionTracker.SessionTime.ToString("#.##");
		string sUnixDateTime = RenrenorGeneralUtility.ToUnixDate(System.DateTime.Now).ToString();
		string sSource = "None";
		UIRenrenorPanel pPanel = RenrenorNGUITools.GetCurrentPanel();
		// The source is the current panel's type name, or "None" when no panel is open.
		if ( pPanel != null) sSource = pPanel.GetType().Name;
		SingletonComponent<ResourceLogManager>.Instance.ResourceLogData.AddAction( new ResourceLogData.LogData( sAction, sItem, sReason, iValue, iCurrentValue, sSource, sSessionTime, sUnixDateTime));
	}

	public void Load(){
		if(!load)return;
		this.ResourceLogData = this.ResourceLogData.Load();
	}


	protected void OnPowerupBought( RenrenorTriggerEvent pEvent) {
		PowerupDataManager.PowerupItem	pPowerup = pEvent.GetParam<PowerupDataManager.PowerupItem>( 0);
		if ( pPowerup != null) {
			string	sReason;
			int		iCurrentValue;

			if ( pPowerup.Upgradable) {
				sReason	= "Upgrade Powerup";
				// The bought event fires after the purchase, so this is the new level's entry and
				// the quantity already includes the bought item.
				iCurrentValue = pPowerup.GetItemLevel().ObsLevel;
			} else {
				if ( pPowerup.Consumable) {
					sReason	= "Purchase Powerup";
					iCurrentValue = pPowerup.Quantity;
				} else {
					sReason	= "Unknown";
					iCurrentValue = 0;
				}
			}

			// Every purchase is logged as spending 1, whatever price was paid.
			TrackSpentAction( pPowerup.PowerUpName.ToString(), sReason, 1, iCurrentValue);
		}
	}
}
