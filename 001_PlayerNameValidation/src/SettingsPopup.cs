/*
 * Drives a settings popup with music and sound-effect sliders, language, country, player-name,
 * credits, restore-purchases and version sections. OnWake fills each assigned widget from the
 * current managers and profile, then hooks its click or change handlers and registers for
 * language, country and rename triggers. Dragging a slider applies the volume at once and sets a
 * flag. OnClose unhooks handlers, drops this popup's trigger registrations and, for each flagged
 * slider, broadcasts the final volume and applies it again. Trigger handlers call the same
 * label-update methods that OnWake uses, so the labels follow changes made in other popups.
 */
using UnityEngine;
using Solmevio.Localization;
using Solmevio.Utils.Extensions;

public class SettingsPopup : GameBasePopup
{
//------------//
//--UI_Elements
	
	[Header("SettingsPopup")]
	
	//-Music-and-sfx-section--------------------//
	[Header("Music & SFX")]
	[SerializeField]
	private UISlider	m_pMusicUISlider;
	[SerializeField]
	private UISlider	m_pSoundEffectsUISlider;

	//-Language-section------------------------//
	[Header("Language")]
	
	[SerializeField]
	private UIRenrenorLabel	m_pLanguageLabel;
	
	[SerializeField]
	private UIRenrenorButton m_pLanguageButton;

	
	//-Country-section-------------------------//
	[Header("Country")]

	[SerializeField] private UIRenrenorLabel 	m_pCountryLabel;
	[SerializeField] private UIRenrenorButton 	m_pCountryButton;
	[SerializeField] protected UIViewCountryData m_pCountryView;
	
	//-Name-section----------------------------//
	[Header("Name")]
	
	[SerializeField]
	private UIRenrenorLabel	m_labelPlayerName;

	
	//-Credits-button--------------------------//
	[Header("Credits")]
	[SerializeField]
	private UIRenrenorButton m_pCreditsButton;
	
	//-Restore-button--------------------------//
	[Header("Restore")]
	[SerializeField]
	private UIRenrenorButton m_pRestoreButton;
	
	//-Otehr-----------------------------------//
	[Header("Others")]
	[SerializeField]
	private UIRenrenorLabel m_labelVersion;



	
//---------------------//
//--Local_vars
	
	private	bool 		m_bChangedSFXStatus;
	/// <summary>
	/// Set by the slider handlers so that OnClose broadcasts and reapplies only the volumes the
	/// player actually touched.
	/// </summary>
	private bool 		m_bChangedMusicStatus;
	/// <summary>
	/// Holds the last preview click played by the sound-effect slider, used to avoid starting a new
	/// click while one is still playing.
	/// </summary>
	protected AudioSource	m_pSFXSource;

//-----------------------//

	protected override void OnWake ()
	{
		base.OnWake ();
		
		// Both flags start false on every wake, so a reopened popup does not re-broadcast volumes
		// changed during an earlier opening.
		m_bChangedSFXStatus		= false;
		m_bChangedMusicStatus	= false;
				
		//-Music-and-SFX-----------------------------------//
		if ( m_pMusicUISlider != null )
		{
			// The slider is set to the stored volume before the change handler is added.
			m_pMusicUISlider.value	= MusicManager.GetVolume();
			EventDelegate.Add( m_pMusicUISlider.onChange, OnDragMusicSlider );
		}
		
		if ( m_pSoundEffectsUISlider != null )
		{
			m_pSoundEffectsUISlider.value	= FXManager.GetVolume();
			EventDelegate.Add( m_pSoundEffectsUISlider.onChange, OnDragSFXSlider );
		}
		
		//-Language---------------------------------------//
		if( m_pLanguageButton != null )
		{
			UpdateLanguageLabel(Lokaki.GetUsingLanguage());
			EventDelegate.Add( m_pLanguageButton.onClick, OnLanguageButtonPressed );

			// This registers only when the language button is assigned, so language changes made
			// in another popup update the label only in that case.
			Solmevio.Trigger.RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnLanguageChange, OnLanguageChanged);
		}
		
		//-Country----------------------------------------//
		CountryData pCountryData = null;
		// The profile may be missing; then pCountryData stays null and UpdateCountryLabel picks
		// its own fallback.
		if(Solmevio.Patterns.SingletonComponent<Profile>.Instance != null)
		{
			pCountryData = GameDataReaderUtility.GetCountryData(Solmevio.Patterns.SingletonComponent<Profile>.Instance.ProfileData.CountryId);
		}

		if( m_pCountryButton != null )
		{
			UpdateCountryLabel(pCountryData);
			
			EventDelegate.Add( m_pCountryButton.onClick, OnCountryButtonPressed );
			
			// The country and rename triggers are both registered inside this block, so a rename
			// refreshes the name label only when the country button is assigned.
			Solmevio.Trigger.RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnCountryChanged, OnCountryChanged);
			Solmevio.Trigger.RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPlayerRename, OnPlayerRename);
		}
		
		//-Name--------------------------------------------//
		UpdatePlayerName();

		//-Credits------------------------------------------//
		if( m_pCreditsButton != null )
		{
			EventDelegate.Add( m_pCreditsButton.onClick, OnCreditsButtonPressed );
		}
		
		//-Restore-------------------------------------------//
		if ( m_pRestoreButton != null )
		{
			EventDelegate.Add( m_pRestoreButton.onClick, OnRestoreButtonPressed );
			// The restore button is shown only where the store reports that restoring purchases is
			// available.
			m_pRestoreButton.gameObject.SetActive( HasRestoreOption() );
		}
		
		//-Other---------------------------------------------//
		if ( m_labelVersion != null )
		{
			m_labelVersion.text = GameWebService.GetInstance().GetCi();
		}

		

	}

	protected override void OnClose()
	{
		base.OnClose ();
		
		// These removals use the same null checks as the adds in OnWake, so any of these
		// references may be left unassigned.
		if( m_pMusicUISlider != null ) EventDelegate.Remove( m_pMusicUISlider.onChange, OnDragMusicSlider );
		if( m_pSoundEffectsUISlider != null ) EventDelegate.Remove( m_pSoundEffectsUISlider.onChange, OnDragSFXSlider );
		if( m_pLanguageButton != null ) EventDelegate.Remove( m_pLanguageButton.onClick, OnLanguageButtonPressed );
		if( m_pCountryButton != null ) EventDelegate.Remove( m_pCountryButton.onClick, OnCountryButtonPressed );
		if( m_pCreditsButton != null ) EventDelegate.Remove( m_pCreditsButton.onClick, OnCreditsButtonPressed );
		
		// Clears every trigger this popup registered in OnWake.
		Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent(this);


		if( m_bChangedMusicStatus == true )
		{
			float fValue = MusicManager.GetVolume();
			 // During a drag SetVolume is called with a second argument of false; here the final
			 // volume is broadcast first and then applied with the one-argument call.
			 Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(  GAME_TRIGGER.OnMusicVolumeChanged, fValue );
			MusicManager.SetVolume( fValue );
		}
		
		if( m_bChangedSFXStatus == true )
		{
			float fValue = FXManager.GetVolume();
			 Solmevio.Trigger.RenrenorTriggerManager.TriggerEvent(  GAME_TRIGGER.OnFXVolumeChanged, fValue );
			FXManager.SetVolume( fValue );
		}
	}

	#region Name

	public void OnClickSelectName()
	{	
		UIPopupManager.OpenPopup<SelectNamePopup>();
	}

	#endregion

	#region Music-and-SFX

	public void OnDragMusicSlider()
	{
		// UIProgressBar.current is the widget whose onChange is firing; if it is null, nothing is
		// applied, but the change flag is still set.
		if( UIProgressBar.current != null )
			MusicManager.SetVolume( UIProgressBar.current.value, false );
		
		m_bChangedMusicStatus = true;
	}

	public void OnDragSFXSlider()
	{
		if( UIProgressBar.current != null )
			FXManager.SetVolume( UIProgressBar.current.value, false );
		
		m_bChangedSFXStatus = true;
		
		//--
		bool bPlaySound = true;

		//--
		if( bPlaySound && IsAnimating( ) )
		{
			//Don't play sound when animating agnain, this may be caused by quick interaction
			bPlaySound = false;
		}
		
		// A new preview click starts only after the previous one has finished, so a fast drag does
		// not stack overlapping sounds.
		if( bPlaySound && m_pSFXSource != null && m_pSFXSource.isPlaying )
		{
			bPlaySound = false;
		}
		
		if( bPlaySound )
		{
			m_pSFXSource = FXManager.PlaySound("click", false, true);
		}
	}

	#endregion

	#region Language

	private void OnLanguageChanged(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
	{
		Lokaki.LANGUAGES eLanguage = Lokaki.GetUsingLanguage();

		// Parameter 0 of the trigger, when it is a string, is parsed as the new language;
		// otherwise the language currently in use is shown.
		if( pEvent.HasParam<string>(0) == true )
		{
			string sLanguage = pEvent.GetParam<string>(0);
			eLanguage = sLanguage.ParseEnum<Lokaki.LANGUAGES>();
		}
		
		UpdateLanguageLabel(eLanguage);
	}
	
	private void UpdateLanguageLabel(Lokaki.LANGUAGES eCurrentLanguage)
	{
		// The label uses the first localization id from the language enum's LokakiID attribute;
		// with no attribute or an empty id array, it falls back to the enum name of the language
		// currently in use.
		LokakiID pAttribute = EnumAttributeHelper.GetAttributeOfType<LokakiID>(eCurrentLanguage);
		
		if( pAttribute != null && pAttribute.m_vId != null && pAttribute.m_vId.Length > 0 )
		{
			m_pLanguageLabel.text = (Lokaki.GetText( pAttribute.m_vId[0] ));
		}
		else
		{
			m_pLanguageLabel.text = (Lokaki.GetUsingLanguage().ToString());
		}
	}

	private void OnLanguageButtonPressed()
	{
		// The popup is looked up and opened only if it exists.
		SelectLanguagePopup pSelectLanguagePopup = UIPopupManager.GetPopup<SelectLanguagePopup>(false);
	
		if( pSelectLanguagePopup != null )
		{
			pSelectLanguagePopup.Open();
		}
	}
	
	#endregion
	
	#region Country

	private void OnCountryChanged(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
	{
		CountryData pCountryData = null;
		// The country data travels as trigger parameter 1, not 0; without it, the label is updated
		// with null and takes the fallback below.
		if( pEvent.HasParam<CountryData>(1) == true )
		{
			pCountryData = pEvent.GetParam<CountryData>(1);
			Debug.Log(Lokaki.GetText( pCountryData.NameLokakiId) );
		}
		
		UpdateCountryLabel(pCountryData);
	}

	private void UpdateCountryLabel( CountryData pCountryData )
	{
		// With a country view assigned, the view shows the data, including null, and the plain
		// text label is hidden.
		if( m_pCountryView != null )
		{
			m_pCountryView.SetData( pCountryData );

			if( m_pCountryLabel != null )
			{
				m_pCountryLabel.cachedGameObject.SetActive( false );
			}
		}
		else
		{
			if( pCountryData == null )
			{	
				// With no data, a country is derived from the current language so that the label
				// still shows a flag.
				int iCountryId = SelectCountryPopup.GetCountryBasedOnLanguage( Lokaki.GetUsingLanguage() );
				pCountryData = GameDataReaderUtility.GetCountryData( iCountryId );
			}
			
			// Any exception while reading Flag, such as a lookup that returned no data, replaces
			// the text with a fixed default.
			try
			{
				m_pCountryLabel.text = (pCountryData.Flag);
			}
			catch
			{
				m_pCountryLabel.text = ("BRA");
			}
		}
	}

	private void OnCountryButtonPressed()
	{
		SelectCountryPopup pSelectCountryPopup = UIPopupManager.GetPopup<SelectCountryPopup>(false);
		if( pSelectCountryPopup != null )
		{
			pSelectCountryPopup.Open();	
		}
	}

	#endregion

	#region Name

	public void UpdatePlayerName()
	{
		if( m_labelPlayerName != null )
		{
			m_labelPlayerName.text = Solmevio.Patterns.SingletonComponent<Profile>.GetInstance().ProfileData.GetDisplayName();
		}	
	}
	
	protected void OnPlayerRename(Solmevio.Trigger.RenrenorTriggerEvent pEvent)
	{
		UpdatePlayerName();
	}
	#endregion
	
	#region Credits

	private void OnCreditsButtonPressed()
	{
		UIPopupManager.OpenPopup<CreditsPopup>();
	}

	#endregion

	#region Restore Purchases

	public void OnRestoreButtonPressed()
	{
		Debug.Log("OnRestoreButtonPressed");
		bool bUiLockUsed = false;
		
		// bUiLockUsed is shared with the callback: if the store answers before RestorePurchases
		// returns, the flag is already true and no loading screen is shown; otherwise the loading
		// screen is shown below and the callback closes it under the same key.
		RenrenorDirect.Store.RestorePurchases((bool bHasRestore)=>
                              {
			Debug.Log("RestorePurchases returned[" + bHasRestore + "]");

			if (bUiLockUsed == true)
			{
				Loading.CloseLoading("UIViewShopingItem.DoBuy", false);
			}

			// When nothing was restored, the player gets a confirmation popup; a successful
			// restore shows nothing from here.
			if (bHasRestore == false)
			{
				GenericPopup.SpawnConfirm(Solmevio.Localization.Lokaki.GetText(274),Solmevio.Localization.Lokaki.GetText(851),null);
			}

			bUiLockUsed = true;
			return;
		});

		if (bUiLockUsed == false)
		{
			bUiLockUsed = true;
			Loading.ShowLoading("UIViewShopingItem.DoBuy", null);
		}
		Debug.Log("OnRestoreButtonPressed finish");
	}
	
	protected bool HasRestoreOption()
	{
		return RenrenorDirect.Store.IsRestorePurchasesAvailable();
	}
	
	#endregion
	
	#region Download for Mobile
	
	public void OnClickDownloadMobile()
	{
		UIPopupManager.OpenPopup<DownloadMobilePopup>();
	}
	
	#endregion
}
