/*
 * Opens the store popup on click and keeps an upgrade-available indicator in sync. The indicator
 * is rechecked on enable, when soft currency changes and when a powerup level is added; both
 * subscriptions exist only while the component is enabled. Reset finds a child button and wires
 * its click to OnClick.
 */
using UnityEngine;
using Solmevio.Trigger;
using Solmevio.Utils;

public class UIStoreButton : AutoReferenceMonoBehaviour
{
	[IgnoreAutoReference]
	[HeaderAttribute("UIStoreButton")]
	[SerializeField]
	protected UIRenrenorButton 			m_button;

	[SerializeField]
	protected UIRenrenorToggledObjects 	m_toggleUpgradeAvailable;

	protected Transform			m_tXX;
	protected string			m_sText;

	protected void Reset()
	{
		// Throws if no UIRenrenorButton exists in the children, as m_button is then null.
		m_button = GetComponentInChildren<UIRenrenorButton>(true);

		EventDelegate.Add(m_button.onClick, OnClick);
	}

	protected void OnEnable()
	{
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnPowerupDataAddLevel, OnChangePowerup);

		Wallet.OnSoftCurrencyUpdated += OnSoftCurrencyUpdated;

		CheckStoreNew();
	}

	protected void OnDisable()
	{
		RenrenorTriggerManager.RemoveEvent(this);

		Wallet.OnSoftCurrencyUpdated -= OnSoftCurrencyUpdated;
	}

	protected void CheckStoreNew()
	{
		if (m_toggleUpgradeAvailable != null)
		{
			bool bUpgrade = GameUtility.HasUpgradeAvailable();

			m_toggleUpgradeAvailable.SetToggle(bUpgrade);
		}
	}

	protected void OnSoftCurrencyUpdated(int i)
	{
		CheckStoreNew();
	}

	public void OnClick()
	{
		OpenStore();
	}

	protected void OnChangePowerup(RenrenorTriggerEvent pEvent)
	{
        CheckStoreNew ();
	}

	public void OpenStore()
	{
		bool bUpgrade = GameUtility.HasUpgradeAvailable();

		StorePopup pStore = UIPopupManager.OpenPopup<StorePopup>();

		// Upgrade availability is read at click time; when it is true the store switches to the
		// Upgrade tab, otherwise the tab is left as the popup sets it.
		if (bUpgrade)
		{
			pStore.SetTab(StorePopup.SECTION.Upgrade);
		}
	}
}
