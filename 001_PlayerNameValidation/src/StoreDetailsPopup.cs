/*
 * Shows a detail popup for one store item, either a powerup or a shop item, with a localized title
 * built around the item's name. SetData fills the item view and title. The container's height is
 * derived from the description's measured size, first through the scheduler after OnWake and again
 * whenever a powerup is bought or, while playing, when inspector values are edited. Store triggers
 * are registered in AfterWake and removed in OnClose, and a store tab change closes the popup.
 */
using UnityEngine;

public class StoreDetailsPopup : GameBasePopup
{
	[SerializeField]
	[Header("StoreDetailsPopup")]
	protected UIRenrenorLabel m_labelTitle;

	[SerializeField]
	protected UIRenrenorContainer m_pDescriptionAlign;

	[SerializeField]
	protected UIViewStoreItem m_pViewStoreItem;
	
	[SerializeField]
	[Header("Align Settings")]
	[Tooltip("Top padding amount")]
	protected int 	m_iPadTop;
	[SerializeField]
	[Tooltip("The minimun height of content, to not explode UI ")]
	protected int 	m_iMinHeight;
	
	#region members
	protected string m_sText;
	#endregion
	
	protected void OnValidate()
	{
		//Just to refresh while edit
		if( Application.isPlaying == true )
		{
			UpdateHeight();
		}
	}
	
	protected override void OnWake ()
	{
		base.OnWake ();
		
		// The height update is handed to the scheduler rather than run inline during wake.
		Solmevio.Utils.Scheduler.Execute( OnWakeAfterOneFrame, null );
	}

	#region transition
	protected override void AfterWake()
	{
		base.AfterWake ();
		Solmevio.Trigger.RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnStoreChangeTab, OnStoreChangeTab );
		Solmevio.Trigger.RenrenorTriggerManager.AddEvent( GAME_TRIGGER.OnPowerupBought, OnPowerupBought );
	}
	
	protected override void OnClose ()
	{
		Solmevio.Trigger.RenrenorTriggerManager.RemoveEvent( this );
		base.OnClose ();
	}
	
	protected override void OnSleep()
	{
		base.OnSleep();
	}
	
	protected override void DoShowAnimation()
	{
		base.DoShowAnimation();
	}
	#endregion
	
	protected void OnWakeAfterOneFrame()
	{
		UpdateHeight();
	}
	
	protected void UpdateHeight()
	{
		if( m_tContainer != null &&  m_pDescriptionAlign != null )
		{
			Vector3 vSize = m_pDescriptionAlign.GetSize();
			//remove top pad from container
			vSize.y -= m_iPadTop;
			//Round to not cause line error on title
			int iHeight = Mathf.RoundToInt(vSize.y);
			iHeight = Mathf.Max(m_iMinHeight,iHeight);
			m_tContainer.height = iHeight;
			// Child widgets receive UpdateAnchors so anything anchored to the container follows
			// the new height.
			this.BroadcastMessage("UpdateAnchors");
		}
	}
	
	public void SetData( PowerupDataManager.PowerupItem pData )
	{
		if( m_pViewStoreItem != null )
		{
			m_pViewStoreItem.SetPowerupItem(pData);
			// The title is set only when the item view is assigned, the same as in the shop-item
			// overload.
			SetTitleName(Solmevio.Localization.Lokaki.GetText(pData.pItemData.TitleId));
		}
	}

	public void SetData( ShopItemData pData )
	{
		if( m_pViewStoreItem != null )
		{
			m_pViewStoreItem.SetShopItemData(pData);
			SetTitleName(pData.GetLocalizedName());
		}
	}
	
	
	public void SetTitleName( string sName )
	{
		
		if( m_labelTitle != null )
		{
			// The localized template's "<ItemName>" placeholder is replaced with the item name.
			m_labelTitle.text = (Solmevio.Localization.Lokaki.GetText(184)).Replace("<ItemName>",sName);
		}
	}
		
	
	#region event: 
	
	protected void OnStoreChangeTab( Solmevio.Trigger.RenrenorTriggerEvent pEvent )
	{
		//--change tab close popup
		Close();
	}
	

	protected void OnPowerupBought( Solmevio.Trigger.RenrenorTriggerEvent pEvent )
	{
		UpdateHeight();
	}

	#endregion
}
