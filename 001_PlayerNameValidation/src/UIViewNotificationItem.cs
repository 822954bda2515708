/*
 * Displays one notification entry: date, title, unread marker, an optional action button, and a
 * description that may end in an expand link and starts with a colour tag taken from the label's
 * original style. SetNotificationItem fills everything and restarts a visibility stopwatch; Update
 * then marks the item read once its content has been visible for more than two seconds. Link
 * clicks inside the description arrive through OnClickDescriptionURL, which routes them to expand
 * or collapse, the item's action, script evaluation or an external URL. Expanding and collapsing
 * flip the item's flag and redraw through Refresh with the typewriter effect.
 */
using UnityEngine;
using System;

using Solmevio.Utils;
using Solmevio.NotificationCenter;
using Solmevio.Localization;
using Solmevio;
using Solmevio.UI;
using Solmevio.Trigger;

public class UIViewNotificationItem : AutoReferenceMonoBehaviour {

	[SerializeField]
	protected UIWidget m_pContent = null;

	[Header("Info")]
	[SerializeField]
	protected UIRenrenorLabel m_labelTitle = null;
	[SerializeField]
	protected UIRenrenorLabel m_labelDescription = null;
	[SerializeField]
	protected UIRenrenorLabel m_labelDate = null;
	[SerializeField]
	protected UIRenrenorSprite m_spriteNewIcon = null;
	
	[Header("Action")]
	[SerializeField]
	protected UIRenrenorButton m_buttonAction = null;

	[Header("Other")]
	[SerializeField]
	protected UIRenrenorSprite m_spriteSeparator = null;
	[SerializeField, Tooltip("style to colour the [see more] text in description")]
	protected string m_sExpandStyle = null;
	protected Transform m_tTitle = null;

	protected NotificationItem m_pNotificationItem = null;
	/// <summary>
	/// Created lazily by GetVisibleTimer and reset for every new item, so read tracking starts from
	/// zero for each item.
	/// </summary>
	protected RenrenorStopwatch m_pVisibleTimer = null;

	/// <summary>
	/// Style name the description label had in the scene; it is used only to look up a colour after
	/// Awake removes the style from the label.
	/// </summary>
	protected string m_sDescriptionInitialStyle = null;

	protected void Awake() {
		if( m_labelDescription!=null ) {
			// The style is captured and removed and the label is set to white, so the
			// description's colour comes only from the tag that SetNotificationItem puts in front
			// of the text.
			m_sDescriptionInitialStyle = m_labelDescription.GetStyleName();
			m_labelDescription.SetStyle( string.Empty );
			m_labelDescription.color = Color.white;
		}
	}

	protected void Update() {
		UpdateCheckRead();
	}

	public RenrenorStopwatch GetVisibleTimer() {
		if( m_pVisibleTimer==null ) {
			m_pVisibleTimer = new RenrenorStopwatch();
		}
		return m_pVisibleTimer;
	}

	public void SetNotificationItem( NotificationItem pNotificationItem, bool bAnimations = false ) {
		m_pNotificationItem = pNotificationItem;

		GetVisibleTimer().Reset();
		GetVisibleTimer().Start();

		if( pNotificationItem!=null ) {

			// Ignored items return after the item is stored and the timer restarted, so the view
			// keeps whatever it showed before.
			if( pNotificationItem.IsIgnored() ) { return; }

			if( m_labelDate!=null ) {
				// Formatted as two-digit year, month and day separated by slashes.
				string sDate = pNotificationItem.GetDate().ToString( "yy/MM/dd" );
				m_labelDate.text = sDate;
			}
			
			if( m_labelTitle!=null ) {
				m_labelTitle.text = pNotificationItem.GetTitle();
			}

			if( m_spriteNewIcon!=null ) {
				if( pNotificationItem.IsRead() == true ) {
					m_spriteNewIcon.gameObject.SetActive( false );
				} else {
					m_spriteNewIcon.gameObject.SetActive( true );
					RenrenorNGUITools.PlayTween( true, m_spriteNewIcon );
				}
			}

			if( m_buttonAction!=null ) {
				if( pNotificationItem.HasAction() ) {
					m_buttonAction.gameObject.SetActive( true );
					m_buttonAction.text = pNotificationItem.GetActionText();
				} else {
					m_buttonAction.gameObject.SetActive( false );
				}
			}
			string sDescription = pNotificationItem.GetDescription();

			// The expand link is added only when the item has a short description and is
			// collapsed; its "expand" id is the one OnClickDescriptionURL checks first.
			if( pNotificationItem.HasShortDescription() ) {
				if( pNotificationItem.IsExpanded() == false ) {
					string sExpand = Lokaki.GetText( (int)EDataText.TXT_NOTIFICATION_EXPAND );
					var pStyle = SpriteStyleManager.GetInstance().GetStyle( m_sExpandStyle );
					// Stays null when the style is missing or has no normal-state colour.
					RenrenorColor? pExpandColor = null;
					if( pStyle!=null ) {
						if( pStyle.HasColor( (int)ESpriteState.NORMAL ) ) {
							pExpandColor = pStyle.GetColor( (int)ESpriteState.NORMAL );
						}
					}
					sDescription += RenrenorNGUITools.BuildLabelUrl( "expand", sExpand, pExpandColor );
				}
			}

			var pInitialStyle = SpriteStyleManager.GetInstance().GetStyle( m_sDescriptionInitialStyle );
			if( pInitialStyle!=null ) {
				if( pInitialStyle.HasColor( (int)ESpriteState.NORMAL ) ) {
					string sColor = new RenrenorColor( pInitialStyle.GetColor( (int)ESpriteState.NORMAL ) ).ToHex();
					// The hex goes inside square brackets, NGUI's inline colour syntax, and is
					// placed in front so it colours the whole description.
					sColor = "[" + sColor + "]";
					sDescription = sColor + sDescription;
				}
			}

			m_labelDescription.text = sDescription;

			// Refresh passes true, so redraws after expand or collapse use 0.5 for the writer
			// effect, while a plain fill uses 0.
			if( bAnimations ) {
				RenrenorNGUITools.PlayWriterEffect( m_labelDescription, 0.5f );
			} else {
				RenrenorNGUITools.PlayWriterEffect( m_labelDescription, 0f );
			}
		}
	}

	public void Refresh() {
		if( m_pNotificationItem != null ) {
			SetNotificationItem( m_pNotificationItem, true );
		}
	}

	public void SetSeparatorVisible( bool bVisible ) {
		if( m_spriteSeparator!=null ) {
			m_spriteSeparator.gameObject.SetActive( bVisible );
		}
	}

	public void OnClickDescriptionURL( string sParams ) {
		if (sParams == "expand") {
			OnClickDetails ();
		} else if (sParams == "action") {
			OnClickAction ();
		} else {
			// Any other string is run as a script in runtime mode when it contains "eval:", and is
			// otherwise opened as a URL.
			int idx = sParams.IndexOf ("eval:");
			if (idx != -1) {
				string script = sParams.Substring ("eval:".Length);
				RenrenorEval.Eval (script, RenrenorEval.EVAL_OPTIONS.RUNTIME);
			} else {
				GameUtility.OpenURL (sParams);
			}
		}
	}

	public void OnClickDelete() {
		AskDeleteConfirm();
	}

	public void OnClickAction() {
		if( m_pNotificationItem != null ) {
			m_pNotificationItem.DoAction();
		}
	}

	public void OnClickDetails() {
		if( m_pNotificationItem!=null ) {
			
			if( m_pNotificationItem.IsExpanded() == true ) {
				m_pNotificationItem.SetExpanded( false );
			} else {
				m_pNotificationItem.SetExpanded( true );
			}

			// Redraws with animation so the description gains or loses its expand link.
			Refresh();
		}
	}

	protected void AskDeleteConfirm() {
		
		// Deletion waits for a yes/cancel popup that has DoDeleteItem as its callback.
		GenericPopup.SpawnYesCancel(
			Lokaki.GetText( (int)EDataText.TXT_NOTIFICATIONS_TITLE ),
			Lokaki.GetText( (int)EDataText.TXT_NOTIFICATIONS_DELETE_MESSAGE ),
			Lokaki.GetText( (int)EDataText.TXT_NOTIFICATIONS_DELETE_YES ),
			Lokaki.GetText( (int)EDataText.TXT_NOTIFICATIONS_DELETE_NO ),
			DoDeleteItem
			);
	}

	protected void DoDeleteItem() {
		if( m_pNotificationItem != null ) {
			// Deleting marks the item as ignored and leaves the view in place; SetNotificationItem
			// skips ignored items.
			m_pNotificationItem.MarkAsIgnore( );
		}
	}

	/// <summary>
	/// Per-frame read tracking; it returns early once the item is read, so the stopwatch is no
	/// longer touched.
	/// </summary>
	protected void UpdateCheckRead() {
		if( m_pNotificationItem==null ) { return; }
		if( m_pNotificationItem.IsRead() == true ) { return; }

		if( m_pContent != null ) {
			if( m_pContent.isVisible == true ) {

				// Start is called on every visible frame and Stop on every hidden frame, so the
				// timer runs only while the content widget is visible.
				GetVisibleTimer().Start();

				float fTime = GetVisibleTimer().GetTimePast();
				// After more than 2 seconds the item is marked read and the new-icon tween is
				// played with the flag false.
				if( fTime > 2f ) {
					m_pNotificationItem.SetRead( true );
					RenrenorNGUITools.PlayTween( false, m_spriteNewIcon );
				}

			} else {
				GetVisibleTimer().Stop();
			}
		}
	}
}
