using System;
using System.Collections.Generic;
using UnityEngine;

using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio.Localization;
using Solmevio.Trigger;
using Solmevio.Utils;

/// <summary>
/// A timed choice of power-ups: the boosts offered before a run, or the second-chance revive when
/// the player dies. An item in stock is taken as it is; one without stock is paid first with coins,
/// gems or a rewarded ad, as its level says, and taken once paid. The select delegates get the
/// taken item when the popup has closed, or null when the time ran out or the player closed it.
/// The countdown (real time) holds while another popup is on top (a payment confirmation), an ad
/// plays or a tutorial runs.
/// </summary>
public class ConsumablePowerPopup : GameBasePopup
{
	[Header("ConsumablePowerPopup")]
	[SerializeField, Tooltip("Template of an item view; its button takes the item")]
	protected UIViewPowerupItem m_pSampleItemView = null;
	[SerializeField]
	protected UIGrid m_gridItems = null;
	[SerializeField, Tooltip("Seconds left")]
	protected UIRenrenorLabel m_labelTimer = null;
	[SerializeField, Tooltip("Share of the time left")]
	protected UIProgressBar m_progressTimer = null;

	#region members
	protected PowerupDataManager.PowerupItem[] m_vPowerups;
	protected List<UIViewPowerupItem> m_lItemViews = new List<UIViewPowerupItem>();
	protected Action<PowerupDataManager.PowerupItem> m_delOnSelect;
	protected PowerupDataManager.PowerupItem m_pSelected;
	protected float m_fMaxTime;
	protected float m_fTimeLeft;
	protected bool m_bWaitingAd;
	protected bool m_bFinished;
	#endregion

	#region transition
	protected override void OnWake()
	{
		base.OnWake();

		m_pSelected = null;
		m_bWaitingAd = false;
		m_bFinished = false;
	}

	protected override void OnSleep()
	{
		base.OnSleep();

		// The delegates belong to this opening: they are called once, then dropped.
		Action<PowerupDataManager.PowerupItem> delOnSelect = m_delOnSelect;
		PowerupDataManager.PowerupItem pSelected = m_pSelected;
		m_delOnSelect = null;
		m_pSelected = null;
		m_bFinished = true;

		if (pSelected != null)
		{
			RenrenorTriggerManager.TriggerEvent(GAME_TRIGGER.OnPowerupSelect, pSelected);
		}
		if (delOnSelect != null)
		{
			delOnSelect(pSelected);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!IsOpen() || IsAnimating() || m_bFinished || m_bWaitingAd || m_fMaxTime <= 0f)
		{
			return;
		}
		if (UIPopupManager.GetInstance().GetCurrentPopup() != this || Tutorial.IsRunning())
		{
			return;
		}

		m_fTimeLeft = Mathf.Max(0f, m_fTimeLeft - Time.unscaledDeltaTime);
		UpdateTimer();

		if (m_fTimeLeft <= 0f)
		{
			Finish(null);
		}
	}
	#endregion

	#region data
	public void SetPowerup(PowerupDataManager.PowerupItem[] vPowerups)
	{
		m_vPowerups = vPowerups != null ? vPowerups : new PowerupDataManager.PowerupItem[0];

		CreateItemViews(m_vPowerups.Length);
		for (int i = 0; i < m_lItemViews.Count; i++)
		{
			UIViewPowerupItem pView = m_lItemViews[i];
			bool bActive = i < m_vPowerups.Length && m_vPowerups[i] != null;
			if (bActive)
			{
				pView.SetPowerupItem(m_vPowerups[i]);
				// An item in stock costs nothing here; one without shows its price.
				if (HasStock(m_vPowerups[i]))
				{
					pView.SetCurrencyViewVisible(false);
					pView.SetActionButtonVisible(true);
					pView.SetActionButtonEnabled(true);
				}
			}
			pView.gameObject.SetActive(bActive);
		}

		if (m_gridItems != null)
		{
			m_gridItems.Reposition();
		}
	}

	public void AddSelectDelegate(Action<PowerupDataManager.PowerupItem> delOnSelect)
	{
		m_delOnSelect += delOnSelect;
	}

	public void SetMaxTime(float fMaxTime)
	{
		m_fMaxTime = fMaxTime;
		m_fTimeLeft = fMaxTime;
		UpdateTimer();
	}

	public UIViewPowerupItem GetPowerupItemByType(PowerUpName ePowerup)
	{
		for (int i = 0; i < m_lItemViews.Count; i++)
		{
			UIViewPowerupItem pView = m_lItemViews[i];
			if (pView != null && pView.gameObject.activeSelf && pView.GetPowerupItem() != null && pView.GetPowerupItem().PowerUpName == ePowerup)
			{
				return pView;
			}
		}
		return null;
	}

	protected void CreateItemViews(int iAmount)
	{
		if (m_pSampleItemView == null)
		{
			return;
		}

		m_pSampleItemView.gameObject.SetActive(false);
		Transform tParent = m_gridItems != null ? m_gridItems.transform : transform;
		while (m_lItemViews.Count < iAmount)
		{
			UIViewPowerupItem pView = Instantiate(m_pSampleItemView);
			RenrenorNGUITools.Reparent(tParent, pView.transform);

			// The item's button takes it here (the view's own action is the store's buy).
			UIButton pButton = pView.GetComponentInChildren<UIButton>(true);
			if (pButton != null)
			{
				EventDelegate.Set(pButton.onClick, OnClickPowerup);
			}
			m_lItemViews.Add(pView);
		}
	}

	protected void UpdateTimer()
	{
		if (m_labelTimer != null)
		{
			m_labelTimer.text = Mathf.CeilToInt(m_fTimeLeft).ToString();
		}
		if (m_progressTimer != null)
		{
			m_progressTimer.value = m_fMaxTime > 0f ? m_fTimeLeft / m_fMaxTime : 0f;
		}
	}

	protected static bool HasStock(PowerupDataManager.PowerupItem pItem)
	{
		return !pItem.Consumable || pItem.Quantity > 0;
	}
	#endregion

	#region events
	/// <summary>
	/// The tapped item view's button (UIButton.current) names the item.
	/// </summary>
	public void OnClickPowerup()
	{
		if (UIButton.current == null)
		{
			return;
		}

		UIViewPowerupItem pView = UIButton.current.GetComponentInParent<UIViewPowerupItem>();
		if (pView != null)
		{
			SelectPowerup(pView.GetPowerupItem());
		}
	}

	protected void SelectPowerup(PowerupDataManager.PowerupItem pItem)
	{
		if (pItem == null || m_bFinished || m_bWaitingAd || !IsOpen())
		{
			return;
		}

		if (HasStock(pItem))
		{
			Finish(pItem);
			return;
		}

		PowerupData.PowerupXmlReader.ItemLevel pLevel = pItem.GetItemLevelBuy();
		if (pLevel == null)
		{
			return;
		}

		switch (pLevel.CurrencyType)
		{
			case SHOP_ITEM_CURRENCY.SOFT_CURRENCY:
			case SHOP_ITEM_CURRENCY.HARD_CURRENCY:
			{
				// Short of coins the player is offered gems for them, short of gems the shop; the
				// item is taken only once paid.
				GameUtility.DoBuyPowerupProcess(pItem, (bool bBought) =>
				{
					if (bBought && IsOpen())
					{
						Finish(pItem);
					}
				});
				break;
			}
			case SHOP_ITEM_CURRENCY.ADS:
			{
				ShowRewardAd(pItem);
				break;
			}
			default:
			{
				// Store purchases are not sold here.
				break;
			}
		}
	}

	protected void ShowRewardAd(PowerupDataManager.PowerupItem pItem)
	{
		RenrenorAdSystem pAdSystem = RenrenorDirect.AdSystem;
		if (pAdSystem == null)
		{
			OnRewardAdResult(pItem, RenrenorAdSystem.AdResult.UNAVAILABLE);
			return;
		}

		// The ad event is named as the power-up (AdSystemConfig).
		bool bAnswered = false;
		m_bWaitingAd = true;
		bool bShown = pAdSystem.ShowRewardAd(pItem.PowerUpName.ToString(), (string sService, RenrenorAdSystem.AdResult eResult, RewardInfo pRewardInfo) =>
		{
			bAnswered = true;
			OnRewardAdResult(pItem, eResult);
		});

		if (!bShown && !bAnswered)
		{
			OnRewardAdResult(pItem, RenrenorAdSystem.AdResult.UNAVAILABLE);
		}
	}

	protected void OnRewardAdResult(PowerupDataManager.PowerupItem pItem, RenrenorAdSystem.AdResult eResult)
	{
		m_bWaitingAd = false;

		if (eResult == RenrenorAdSystem.AdResult.SUCCESS)
		{
			pItem.AddItemAmount(1);
			if (IsOpen())
			{
				Finish(pItem);
			}
		}
		else if (eResult == RenrenorAdSystem.AdResult.NOT_AVAILABLE)
		{
			GenericPopup.SpawnConfirm(Lokaki.GetText(285), Lokaki.GetText(286));
		}
		else
		{
			GenericPopup.SpawnConfirm(Lokaki.GetText(285), Lokaki.GetText(287));
		}
	}

	/// <summary>
	/// Closes the popup; the select delegates get pItem once it sleeps.
	/// </summary>
	protected void Finish(PowerupDataManager.PowerupItem pItem)
	{
		if (m_bFinished)
		{
			return;
		}

		m_pSelected = pItem;
		m_bFinished = true;
		Close();
	}
	#endregion
}
