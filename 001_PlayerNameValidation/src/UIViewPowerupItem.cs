/*
 * Shows one powerup in one of two ways: from the player's powerup data with name, description,
 * price, level squares, lock state and quantity, or from a reward entry with only an icon and an
 * amount. Both setters start with Clear, so at most one source is held at a time and Refresh
 * re-applies whichever one it is. While enabled, the view listens for level and amount triggers;
 * when the changed powerup has this view's name, it refreshes and plays the tween group set for
 * that trigger. Quantity text can come from a localized string whose <Amount> tag takes the
 * number. Descriptions get coloured tags filled with level values through the static
 * GetPowerupDescription.
 */
using UnityEngine;
using Solmevio.Localization;

using Solmevio.Utils;
using Solmevio.Trigger;

public class UIViewPowerupItem : AutoReferenceMonoBehaviour {

	[Header("Button")]
	[SerializeField]
	protected UIRenrenorButton m_buttonAction = null;

	[Header("Powerup Info")]
	[SerializeField]
	protected UIRenrenorLabel m_labelName = null;
	[SerializeField]
	protected UIRenrenorLabel m_labelDescription = null;
	[SerializeField, Tooltip("When using lokaki, consider placing an id with <Amount> tag!")]
	protected UIRenrenorLabel m_labelQuantity = null;
	[SerializeField, Tooltip("active: only for consumable powerups")]
	protected UIRenrenorToggledObjects m_pToggleConsumable = null;
	[SerializeField]
	protected UIRenrenorLabel m_labelLevel = null;
	[SerializeField]
	protected UI2DSprite m_2dSpriteIcon = null;
	[SerializeField]
	protected UIViewCurrency m_pCurrencyView = null;

	[Header("Powerup Level")]
	[SerializeField, Tooltip("active: shows upgrade progress with the checkbox squares")]
	protected UIRenrenorToggledObjects m_pToggleUpgradeable = null;
	[SerializeField]
	protected UIToggle[] m_vLevelState = null;

	[SerializeField, Tooltip("active: shows locker; deactive: shows buy button")]
	protected UIRenrenorToggledObjects m_pToggleLock = null;

	[Header("Animation")]
	[SerializeField, Tooltip("Animation group to play when level up this powerup")]
	protected int m_iAnimationOnLevelUp = 0;
	[SerializeField, Tooltip("Animation group to play when buy 1 of this powerup")]
	protected int m_iAnimationOnAddAmount = 0;

	protected PowerupDataManager.PowerupItem m_pPowerupItem = null;
	protected GameRewardDataItem m_pGameRewardDataItem = null;
	/// <summary>
	/// Cached localization id for the quantity label: null until first read, and -1 when the label
	/// does not use localized text.
	/// </summary>
	protected int? m_iQuantityLokaki = null;

	protected void Start() {
		// Reading the id early also clears the label's localized-text flag before any quantity is
		// written.
		GetQuantityLokaki();
	}

	protected void OnEnable() {
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupDataAddLevel, OnPowerupDataChanged );
		RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupDataAddAmount, OnPowerupDataChanged );
	}
	
	protected void OnDisable() {
		RenrenorTriggerManager.RemoveEvent( this );
		// Finishes any running tweens on this object when it is disabled, in addition to dropping
		// the trigger registrations.
		RenrenorNGUITools.FinishTweenAll( this.gameObject );
	}

	public virtual void Refresh() {

		// Each setter clears the other source, so only one of these branches can run.
		if( m_pPowerupItem != null ) {
			SetPowerupItem( m_pPowerupItem );
		}
		if( m_pGameRewardDataItem != null ) {
			SetRewardDataItem( m_pGameRewardDataItem );
		}
	}

	/// <summary>
	/// Resets to an empty state: the currency view and action button are shown, the icon is hidden,
	/// the view is unlocked, the level label is hidden with all squares unchecked, and the upgrade
	/// and consumable toggles are off.
	/// </summary>
	public virtual void Clear() {

		m_pGameRewardDataItem = null;
		m_pPowerupItem = null;

		SetCurrencyViewVisible( true );
		SetTexture( PowerUpName.None );
		SetLocked( false );
		SetLevel( -1 );
		SetActionButtonVisible( true );

		if( m_pToggleUpgradeable != null ) {
			m_pToggleUpgradeable.SetToggle( false );
		}
		SetConsumableVisible( false );
	}


	public void SetRewardDataItem( GameRewardDataItem pRewardDataItem ) {

		Clear();

		m_pGameRewardDataItem = pRewardDataItem;

		if( pRewardDataItem != null ) {
			// Reward items set only the icon and the quantity; price, level and lock stay as Clear
			// left them.
			PowerUpName ePowerupName = pRewardDataItem.GetRewardEnum< PowerUpName >();
			
			SetQuantity( pRewardDataItem.GetAmount() );
			SetTexture( ePowerupName );
		}
	}

	public GameRewardDataItem GetRewardDataItem() {
		return m_pGameRewardDataItem;
	}

	public PowerupDataManager.PowerupItem GetPowerupItem() {
		return m_pPowerupItem;
	}

	public void SetPowerupItem( PowerupDataManager.PowerupItem pPowerupItem ) {

		Clear();

		m_pPowerupItem = pPowerupItem;

		if( pPowerupItem != null ) {

			// Set Upgrade Price / Currency
			PowerupData.PowerupXmlReader.ItemLevel pItemLevelBuy = pPowerupItem.GetItemLevelBuy();
			if( m_pCurrencyView != null ) {
				if( pItemLevelBuy != null ) {
					m_pCurrencyView.gameObject.SetActive( true );
					// For ADS currency the value is set a second time, to the powerup's name text,
					// which replaces the price.
					m_pCurrencyView.SetCurrencyValue( pItemLevelBuy.ObsPrice );
					SHOP_ITEM_CURRENCY eCurrency = pItemLevelBuy.CurrencyType;
					m_pCurrencyView.SetCurrencyType( eCurrency );
					if( eCurrency == SHOP_ITEM_CURRENCY.ADS ) {
						m_pCurrencyView.SetCurrencyValue( pPowerupItem.PowerUpName.ToString() );
					}
				} else {
					// When no buy level exists, both the price and the action button are hidden.
					m_pCurrencyView.gameObject.SetActive( false );
					SetActionButtonVisible( false );
				}
			}

			// Set Level/MaxLevel
			bool bUpgradeable = false;
			bool bLevelMax = false;
			if( pPowerupItem != null ) {
				if( pPowerupItem.Upgradable == true ) {
					int iMaxLevel = pPowerupItem.MaxLevel;
					bUpgradeable = true;
					SetMaxLevel( iMaxLevel );
					PowerupData.PowerupXmlReader.ItemLevel pItemLevel = pPowerupItem.GetItemLevel();
					if( pItemLevel != null ) {
						// ObsLevel is shown as it is; a missing level entry hides the label and
						// unchecks every square.
						SetLevel( pItemLevel.ObsLevel );
					} else {
						SetLevel( -1 );
					}
					
					// Set Maxed
					if( pPowerupItem.pItemSave.CurrentLevel <= iMaxLevel ) {
						bLevelMax = true;
					} else {
						bLevelMax = false;
					}
				} else {
					// Non-upgradeable powerups always leave the action button enabled.
					bLevelMax = true;
					bUpgradeable = false;
				}

			}
			if( m_pToggleUpgradeable != null ) {
				m_pToggleUpgradeable.SetToggle( bUpgradeable );
			}
			SetActionButtonEnabled( bLevelMax );

			// Set Lock
			if( pPowerupItem.Unlocked ) {
				SetLocked( false );
			} else {
				SetLocked( true );
			}

			// Set Texture
			SetTexture( pPowerupItem.PowerUpName );

			// Info Details
			if( m_labelName != null ) {
				m_labelName.text = Lokaki.GetText( pPowerupItem.pItemData.TitleId );
			}
			if( m_labelDescription != null ) {
				m_labelDescription.text = GetPowerupDescription( pPowerupItem );
			}
			SetQuantity( pPowerupItem.Quantity );
			
			SetConsumableVisible( pPowerupItem.Consumable );
		}
	}

	public void SetLocked( bool bLocked ) {
		if( m_pToggleLock != null ) {
			m_pToggleLock.SetToggle( bLocked );
		}
	}
	
	public void SetLevel( int iLevel ) {
		if( m_labelLevel != null ) {
			// Example: level 3 with five squares checks squares 0 to 2 and unchecks 3 and 4; level
			// 0 shows the label but checks none; a negative level also hides the label.
			if( iLevel >= 0 ) {
				m_labelLevel.gameObject.SetActive( true );
				m_labelLevel.text = RenrenorGeneralUtility.ThousandFormat( iLevel );
			} else {
				m_labelLevel.gameObject.SetActive( false );
			}
		}

		if( m_vLevelState != null ) {
			for (int i = 0; i < m_vLevelState.Length; i++) {
				var pState = m_vLevelState[i];
				if( pState != null ) {
					bool bValue = false;
					if( iLevel > 0 && i < iLevel ) {
						bValue = true;
					}
					pState.value = bValue;
				}
			}
		}
	}

	public void SetMaxLevel( int iMaxLevel ) {
		if( m_vLevelState != null ) {
			for (int i = 0; i < m_vLevelState.Length; i++) {
				var pState = m_vLevelState[i];
				if( pState != null ) {
					// Example: max level 4 with five squares keeps the first four visible and
					// hides the last one.
					pState.gameObject.SetActive( (i < iMaxLevel) );
				}
			}
		}
	}

	public void SetTexture( PowerUpName ePowerup ) {
		
		if( m_2dSpriteIcon != null ) {
			// None clears and hides the icon; any other name loads a sprite looked up by the
			// enum's text.
			if( ePowerup == PowerUpName.None ) {
				m_2dSpriteIcon.sprite2D = null;
				m_2dSpriteIcon.gameObject.SetActive( false );
			} else {
				m_2dSpriteIcon.gameObject.SetActive( true );
				m_2dSpriteIcon.sprite2D = GameUtility.GetPowerupTexture( ePowerup.ToString() );
			}
		}
	}

	public void SetQuantity( int iQuantity ) {
		if( m_labelQuantity != null ) {
			string sQuantity = RenrenorGeneralUtility.ThousandFormat( iQuantity );
			int iLokaki = GetQuantityLokaki();
			// When the label was set up with a localized id, its text becomes that string with
			// every <Amount> replaced by the formatted number; otherwise the bare formatted number
			// is shown.
			if( iLokaki != -1 ) {
				sQuantity = Lokaki.GetText( iLokaki ).Replace( "<Amount>", sQuantity );
			}
			m_labelQuantity.text = sQuantity;
		}
	}

	public void SetConsumableVisible( bool bEnable ) {
		if( m_pToggleConsumable != null ) {
			m_pToggleConsumable.SetToggle( bEnable );
		}
	}

	protected int GetQuantityLokaki() {
		if( m_iQuantityLokaki == null ) {
			m_iQuantityLokaki = -1;
			// The id is read only once and the label's flag is cleared, so later calls return the
			// cached id without touching the label again.
			if( m_labelQuantity != null && m_labelQuantity.useLokakiText ) {
				m_iQuantityLokaki = m_labelQuantity.LokakiID;
				m_labelQuantity.useLokakiText = false;
			}
		}
		return m_iQuantityLokaki.Value;
	}

	public void SetActionButtonEnabled( bool bEnabled ) {
		if( m_buttonAction != null ) {
			m_buttonAction.isEnabled = bEnabled;
		}
	}

	public void SetActionButtonVisible( bool bEnabled ) {
		if( m_buttonAction != null ) {
			m_buttonAction.gameObject.SetActive( bEnabled );
		}
	}

	public void SetCurrencyViewVisible( bool bVisible ) {
		if( m_pCurrencyView != null ) {
			m_pCurrencyView.gameObject.SetActive( bVisible );
		}
	}

	public void SetQuantityVisible( bool bVisible ) {
		if( m_labelQuantity != null ) {
			m_labelQuantity.gameObject.SetActive( bVisible );
		}
	}

	protected void OnPowerupDataChanged( RenrenorTriggerEvent pEvent ) {

		if( m_pPowerupItem != null ) {
			PowerupData.JsonSerializer.Item pPowerupDataItem = pEvent.GetParam<PowerupData.JsonSerializer.Item>( 0 );
			if( pPowerupDataItem != null ) {
				// Events for other powerups are ignored; the match compares PowerUpName with the
				// enum on the event's first parameter.
				if( m_pPowerupItem.PowerUpName == pPowerupDataItem.PowerupNameEnum ) {

					// Refresh runs before the animation so the tween plays over the updated
					// values.
					Refresh();

					GAME_TRIGGER eTrigger = pEvent.GetEventEnum<GAME_TRIGGER>();
					int? iAnimationGroup = null;
					if( eTrigger == GAME_TRIGGER.OnPowerupDataAddLevel ) {
						iAnimationGroup = m_iAnimationOnLevelUp;
					} else if( eTrigger == GAME_TRIGGER.OnPowerupDataAddAmount ) {
						iAnimationGroup = m_iAnimationOnAddAmount;
					}

					// Nothing plays for a group of 0, nor for a trigger other than the two
					// registered ones.
					if( iAnimationGroup != null && iAnimationGroup != 0 ) {

						RenrenorNGUITools.PlayTweenerAll( true, this.gameObject, iAnimationGroup.Value );
					}
				}
			}
		}
	}

	public virtual void OnClickDetails() {
		if( m_pPowerupItem != null ) {
			// The popup is opened by its type and given the current item, but only when one is
			// held.
			StoreDetailsPopup pPopup = UIPopupManager.OpenPopup< StoreDetailsPopup >();
			if( pPopup != null ) {
				pPopup.SetData( m_pPowerupItem );
			}
		}
	}

	public virtual void OnClickAction() {
		if( m_pPowerupItem != null ) {
			GameUtility.DoBuyPowerupProcess( m_pPowerupItem );
		}
	}

	/// <summary>
	/// Builds the display description for a powerup, or returns an empty string when the powerup is
	/// null.
	/// </summary>
	public static string GetPowerupDescription( PowerupDataManager.PowerupItem pPowerup ) {
		string sDescription = string.Empty;
		
		if( pPowerup != null ) {
			int iMaxLevel = pPowerup.MaxLevel;
			int iCurrentLevel = pPowerup.pItemSave.CurrentLevel;
			if( pPowerup.Upgradable == true ) {
				// Upgradeable powerups at or above their max level use the max-level text; all
				// others use the normal description.
				if( iCurrentLevel >= iMaxLevel ) {
					sDescription = Lokaki.GetText( pPowerup.pItemData.DescriptionMaxId );
				} else {
					sDescription = Lokaki.GetText( pPowerup.pItemData.DescriptionId );
				}
			} else {
				sDescription = Lokaki.GetText( pPowerup.pItemData.DescriptionId );
			}
			
			PowerupData.PowerupXmlReader.ItemLevel pItemLevel = pPowerup.GetItemLevel();
			PowerupData.PowerupXmlReader.ItemLevel pItemLevelNext = pPowerup.GetItemLevelNext();
			
			RenrenorColor pRenrenorColor = GameUtility.GetEnumColor( pPowerup.PowerUpName );
			
			
			// Every tag such as <CurrentValue> is first wrapped in the powerup's enum colour, and
			// the text between tags is copied unchanged; for "Lasts <CurrentTime>s" the result is
			// "Lasts ", the coloured tag, then "s".
			System.Text.RegularExpressions.MatchCollection vMatches = System.Text.RegularExpressions.Regex.Matches( sDescription, @"<\w+>" );
			int iIndex = 0;
			if( vMatches.Count > 0 ) {
				System.Text.StringBuilder sb = new System.Text.StringBuilder( sDescription.Length );
				foreach( System.Text.RegularExpressions.Match vMatch in vMatches ) {
					sb.Append( sDescription.Substring( iIndex, vMatch.Index - iIndex ) );
					sb.Append( RenrenorNGUITools.BuildColouredText( vMatch.Value, pRenrenorColor ) );
					
					// iIndex marks the end of the last match, so the final Append adds whatever
					// follows the last tag.
					iIndex = vMatch.Index + vMatch.Length;
				}
				sb.Append( sDescription.Substring( iIndex ) );
				sDescription = sb.ToString();
			}
			
			
			// These Replace calls run after the colouring, so each value takes its tag's place
			// wherever the tag text remains in the coloured output; a tag whose level entry is
			// missing stays as literal text.
			if( pItemLevel != null ) {
				sDescription = sDescription
					.Replace( "<CurrentValue>", pItemLevel.ObsValue.ToString() )
					.Replace( "<CurrentTime>", pItemLevel.ObsTime.ToString() );
			}
			
			if( pItemLevelNext != null ) {
				sDescription = sDescription
					.Replace( "<NextValue>", pItemLevelNext.ObsValue.ToString() )
					.Replace( "<NextTime>", pItemLevelNext.ObsTime.ToString() );
			}
			
			// Differences need both levels: a current value of 10 and a next value of 15 turn
			// <DifValue> into 5.
			if( pItemLevel != null && pItemLevelNext != null ) {
				sDescription = sDescription
					.Replace( "<DifValue>", ( pItemLevelNext.ObsValue - pItemLevel.ObsValue ).ToString() )
					.Replace( "<DifTime>", ( pItemLevelNext.ObsTime - pItemLevel.ObsTime ).ToString() );
			}
		}
		
		return sDescription;
	}
}
