using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles UI of equip screen
/// </summary>
public class UIEquipsManager : MonoBehaviour 
{
	/// <summary>
	/// Helper class to manage child elements
	/// </summary>
	[System.Serializable]
	public class ItemButton
	{
		/// <summary>
		/// ID of the item
		/// </summary>
		public string itemID;
		/// <summary>
		/// Indication of consumable usage
		/// </summary>
		public GameObject activated;

		/// <summary>
		/// consumbale associated with this button
		/// </summary>
		[System.NonSerialized]
		public ConsumableItem item;

		/// <summary>
		/// Set item as active
		/// </summary>
		public void Active()
		{
			activated.SetActive(true);
		}
		/// <summary>
		/// Deactivate the item.
		/// </summary>
		public void Deactivate()
		{
			activated.SetActive(false);
		}
	}

	/// <summary>
	/// Time to consider for timeout
	/// </summary>
	public float time;
	/// <summary>
	/// Button for extra life usage
	/// </summary>
	public ItemButton extraLife;
	/// <summary>
	/// Button for extra chance usage
	/// </summary>
	public ItemButton extraChance;
	/// <summary>
	/// Button for dash powerup usage
	/// </summary>
	public ItemButton dash;
	/// <summary>
	/// Button for battery use
	/// </summary>
	public ItemButton battery;

	/// <summary>
	/// Manager to change screens
	/// </summary>
	public GameContentManager    manager;
	/// <summary>
	/// Controller of powerups
	/// </summary>
	public PowerUpsController    powerUpController;
	/// <summary>
	/// Controller of spacebat's Health
	/// </summary>
	public Health targetHealth;
	/// <summary>
	/// Controller of spacebat's armor/charge
	/// </summary>
	public Charge targetCharge;

	/// <summary>
	/// Store for coins.
	/// </summary>
	private InAppItem            coinPack;
	/// <summary>
	/// Not enough coin message.
	/// </summary>
	private string message = "You don't have enough notes to buy this item. Do you want to buy a notes pack?";
	
	/// <summary>
	/// Array of consumables
	/// </summary>
	private ItemButton[] buttons = new ItemButton[3];

	/// <summary>
	/// Initialises store
	/// </summary>
	private void Start()
	{
		// coinPack stays null when "pack001" is not in the inventory.
		Item temp = Inventory.GetItem("pack001");
		if(temp != null)
			coinPack = (InAppItem)temp.handler;
	}

	/// <summary>
	/// Handles the screen shown event
	/// </summary>
	/// <param name="go">GameObjet of the screen that has been shown</param>
	private void OnCameraChanged(GameObject go)
	{
		if (gameObject != go)
			return;
		// When this screen opens, the player picks a powerup. The callback may get null when none
		// is chosen, and the game screen is entered either way.
		GameUtility.OpenSelectPowerup(Solmevio.Patterns.SingletonClass<PowerupDataManager>.GetInstance().GetGameplayPowerups(), (PowerupDataManager.PowerupItem pPowerup) =>
		{
			Debug.Log("selected powerip: " + pPowerup);
			if (pPowerup != null)
			{
				// Any exception from using the powerup is swallowed so the switch to the game
				// screen still happens.
				try
				{
					GameObject.FindObjectOfType<PowerUpsController>().UsePowerup(pPowerup.PowerUpName);
				}
				catch (System.Exception)
				{ 
				}
				
			}
			manager.ChangeToInGame();
		});
	}

	/// <summary>
	/// Event executed when button of Extra life is clicked. 
	/// </summary>
	private void OnextraLifeLabelClicked()
	{
		//If item does not exist in inventory abort
		if(extraLife.item == null)
			return;
		//If item does not exist or is need to be purchased, present purchase window
		if(extraLife.item.Quantity <= 0
		&& !Wallet.HasSoftCurrency(int.Parse(extraLife.item.Price)))
		{
			// Time is paused while the popup is open. Every popup button handler sets timeScale
			// back to 1.
			Popup.ShowMessage("Get More Notes", message, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedExtraLife), new Popup.Button("Cancel", Canceled)});
			Time.timeScale = 0;
		}
		//if item exists or is bought procedeed
        if(extraLife.item.quantity > 0 || Buy(extraLife.item))
		{
        	// Reached with stock on hand or after Buy succeeded with soft currency. The item is
        	// used and the run starts.
        	extraLife.item.Use();
			targetHealth.ExtraLife(1);
			// Stops this component's coroutines before leaving the screen.
			StopAllCoroutines();
			manager.ChangeToInGame();
		}

	}

	/// <summary>
	/// Event executed when button of Dash is clicked. 
	/// </summary>
	private void OndashLabelClicked()
	{
		//If item does not exist in inventory abort
		if(dash.item == null)
			return;
		//If item does not exist or is need to be purchased, present purchase window
		if(dash.item.Quantity <= 0
		&& !Wallet.HasSoftCurrency(int.Parse(dash.item.Price)))
		{
			Popup.ShowMessage("Get More Notes", message, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedDash), new Popup.Button("Cancel", Canceled)});
			Time.timeScale = 0;
		}
		//if item exists or is bought procedeed
        if(dash.item.quantity > 0 || Buy(dash.item))
		{
        	dash.item.Use();
			powerUpController.UsePowerup(PowerUpName.Dash);
			StopAllCoroutines();
			manager.ChangeToInGame();
		}
	}

	/// <summary>
	/// Event executed when button of Extra Chance is clicked. 
	/// </summary>
	private void OnextraChanceLabelClicked()
	{
		//If item does not exist in inventory abort
		if(extraChance.item == null)
			return;
		//If item does not exist or is need to be purchased, present purchase window
		if(extraChance.item.Quantity <= 0
		&& !Wallet.HasSoftCurrency(int.Parse(extraChance.item.Price)))
		{
			Popup.ShowMessage("Get More Notes", message, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedExtraChance), new Popup.Button("Cancel", Canceled)});
			Time.timeScale = 0;
		}
		//if item exists or is bought procedeed
        if(extraChance.item.quantity > 0 || Buy(extraChance.item))
		{
        	extraChance.item.Use();
			StopAllCoroutines();
			manager.ChangeToInGame();
		}
	}

	/// <summary>
	/// Event executed when button of Battery is clicked. 
	/// </summary>
	private void OnbatteryLabelClicked()
	{
		//If item does not exist in inventory abort
		if(battery.item == null)
			return;
		//If item does not exist or is need to be purchased, present purchase window
		if(battery.item.Quantity <= 0
		&& !Wallet.HasSoftCurrency(int.Parse(battery.item.Price)))
		{
			Popup.ShowMessage("Get More Notes", message, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedBattery), new Popup.Button("Cancel", Canceled)});
			Time.timeScale = 0;
		}
		//if item exists or is bought procedeed
        if(battery.item.quantity > 0 || Buy(battery.item))
		{
        	battery.item.Use();
			targetCharge.BatteryUsed();
			StopAllCoroutines();
			manager.ChangeToInGame();
		}
	}
	
	/// <summary>
	/// Purchase the coin pack and calls OnextraLifeLabelClicked to apply the extra life
	/// </summary>
	private void ConfirmedExtraLife()
	{
		// Restores time first, so the game runs again even when the pack purchase fails.
		Time.timeScale = 1;
		//Try to buy coin pack
		Store.Status buyStatus = coinPack.Buy();
		//if the coin pack was bought
		if(buyStatus != Store.Status.BuySuccesfull)
			return;
		// Runs the click again so the item is bought with the new balance and then applied.
		OnextraLifeLabelClicked();
	}

	/// <summary>
	/// Purchase the coin pack and calls OnextraChanceLabelClicked to apply the extra chance
	/// </summary>
	private void ConfirmedExtraChance()
	{
		Time.timeScale = 1;
		//Try to buy coin pack
		Store.Status buyStatus = coinPack.Buy();
		//if the coin pack was bought
		if(buyStatus != Store.Status.BuySuccesfull)
			return;
		OnextraChanceLabelClicked();
	}

	/// <summary>
	/// Purchase the coin pack and calls OndashLabelClicked to apply the dash powerUp
	/// </summary>
	private void ConfirmedDash()
	{
		Time.timeScale = 1;
		//Try to buy coin pack
		Store.Status buyStatus = coinPack.Buy();
		//if the coin pack was bought
		if(buyStatus != Store.Status.BuySuccesfull)
			return;
		OndashLabelClicked();
	}

	/// <summary>
	/// Purchase the coin pack and calls OnbatteryLabelClicked to apply a battery
	/// </summary>
	private void ConfirmedBattery()
	{
		Time.timeScale = 1;
		//Try to buy coin pack
		Store.Status buyStatus = coinPack.Buy();
		//if the coin pack was bought
		if(buyStatus != Store.Status.BuySuccesfull)
			return;
		OnbatteryLabelClicked();
	}
	
	/// <summary>
	/// Restart the time and block purchase method.
	/// </summary>
	private void Canceled()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// Buy Item.
	/// </summary>
	/// <param name="item">Item.</param>
	private bool Buy(Item item)
	{
		// True only for BuySuccesfull. Any other status counts as a failure.
		Store.Status buyStatus = Store.BuyItem(item);
		return buyStatus == Store.Status.BuySuccesfull;
	}
}
