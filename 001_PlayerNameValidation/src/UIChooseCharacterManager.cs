/*
 * Drives the character selection screen for four slots in players. Awake caches three inventory
 * items for slots 1 to 3, plus each slot's original background colour. When this screen's camera
 * change arrives, checkIsBought gives slots 1 to 3 an unpurchased look, then restores the ones
 * whose item is Purchased; slot 0 is always purchased. A ChoosePlayerN call either selects the
 * slot and starts loading the game scene, or opens a purchase popup through BuyPlayer. The popup
 * callbacks find the slot again through currentBuyIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIChooseCharacterManager : MonoBehaviour 
{
	public MenuContentManager manager;

	public string gameSceneName;

	public Color selectedColor;
	public Color unselectedColor;
	public Color notPurchasedTextColor;

	/// <summary>
	/// Offset by one from players: playerItems[i] belongs to players[i+1], which is why BuyPlayer
	/// and ConfirmedBuyCharacter index with minus one.
	/// </summary>
	private List<PermanentItem> playerItems;
	private List<Color> purchasedBackgroundColor;
	/// <summary>
	/// Indexed by slot. SetToPurchase is never called for slot 0, so entry 0 is not read.
	/// </summary>
	private List<float> notPurchasedBackgroundSaturation;

	public Player[] players;

	[System.Serializable]
	public class Player
	{
		public UISprite playerSprite;
		public UISprite playerBackground;
		public UISprite playerCheckmark;
		public UILabel playerName;
		public GameObject buySprites;
		public string selectedSpriteName;
		public string unselectedSpriteName;

		public bool purchased;
	}

	private int currentBuyIndex;

	private int _selectedPlayer;
	public int SelectedPlayer 
	{
		get{ return _selectedPlayer;}
		// Clears the old slot's visuals only when the value changes, then saves the choice to
		// PlayerSelection and selects the new slot. Going from 0 to 2 unselects slot 0 and selects
		// slot 2; setting the same value again only reapplies the selected look.
		set
		{
			Debug.Log("SelectedPlayer: " + value);
			if(_selectedPlayer != value)
			{
				UnselectPlayer(players[_selectedPlayer]);
			}
			_selectedPlayer = value;
			PlayerSelection.PlayerSelected = _selectedPlayer;

            SelectPlayer(players[_selectedPlayer]);

		}
	}

	// Use this for initialization
	void Awake ()
	{
		playerItems = new List<PermanentItem>(3);
		purchasedBackgroundColor = new List<Color>(4);
		notPurchasedBackgroundSaturation = new List<float>(4);
		playerItems.Add((PermanentItem)Inventory.GetItem("player1"));
		playerItems.Add((PermanentItem)Inventory.GetItem("player2"));
		playerItems.Add((PermanentItem)Inventory.GetItem("player3"));

		notPurchasedBackgroundSaturation.Add(0.0f);
		notPurchasedBackgroundSaturation.Add(0.31f);
		notPurchasedBackgroundSaturation.Add(0.14f);
		notPurchasedBackgroundSaturation.Add(0.12f);

		// Requires players to hold at least four entries, because the loop bound is fixed at 4.
		for(int i = 0; i < 4; i++)
		{
			purchasedBackgroundColor.Add(players[i].playerBackground.color);
		}
	}

	void OnEnable()
    {
		// Resets only the index and leaves the visuals alone, so the next SelectedPlayer set
		// unselects slot 0, not the slot chosen earlier.
		_selectedPlayer = 0;
    }

	void OnCameraChanged(GameObject go)
	{
		if(gameObject != go)
            return;
		checkIsBought();
	}

	private void checkIsBought()
	{
		// Every slot is reset first, so each time the screen opens, the purchased look comes only
		// from the inventory loop below.
		SetPurchased(players[0], 0);
		SetToPurchase(players[1], 1);
		SetToPurchase(players[2], 2);
		SetToPurchase(players[3], 3);
		//Which characters have been bought?
		for(int i = 0; i < playerItems.Count; i++)
		{
			if(playerItems[i] != null && playerItems[i].Purchased)
			{
				print("Comprado");
				SetPurchased(players[i+1], i+1);
			}
		}
	}

	private void SetToPurchase(Player _player, int index)
	{
		_player.buySprites.SetActive(true);
		_player.playerName.color = notPurchasedTextColor;
		// Keeps the sprite's RGB and sets alpha to 0.31 so the slot looks dimmed.
		_player.playerSprite.color = new Color(_player.playerSprite.color.r, _player.playerSprite.color.g, _player.playerSprite.color.b, 0.31f);
		// Only the saturation is overwritten in HSB space, so hue and brightness carry over, and
		// repeated calls give the same colour.
		HSBColor h = HSBColor.FromColor(_player.playerBackground.color);
		h.s = notPurchasedBackgroundSaturation[index];
		_player.playerBackground.color = h.ToColor();
		_player.purchased = false;
	}

	private void SetPurchased(Player _player, int index)
	{
		_player.buySprites.SetActive(false);
		_player.playerName.color = unselectedColor;
		_player.playerSprite.color = new Color(_player.playerSprite.color.r, _player.playerSprite.color.g, _player.playerSprite.color.b, 1);
		// Restores the colour cached in Awake, which undoes SetToPurchase's saturation change.
		_player.playerBackground.color = purchasedBackgroundColor[index];
		_player.purchased = true;
	}

	/// <summary>
	/// Counts every ChoosePlayer call. The first players.Length calls (four with four slots) only
	/// count and stop coroutines; only the fifth call and later ones select or buy.
	/// </summary>
	private int hasStartedAllPlayers = 0;

	private void ChoosePlayer0()
	{
		hasStartedAllPlayers++;
		// Stopping coroutines cancels any pending WaitToStart, so a later choice replaces an
		// earlier one that had not yet loaded.
		StopAllCoroutines();
		if(hasStartedAllPlayers > players.Length)
		{
			int playerToChose = 0;
			if(players[playerToChose].purchased)
			{
				SelectedPlayer = playerToChose;			
				Play();
			}
			else
				BuyPlayer(playerToChose);
		}
	}
	
	private void ChoosePlayer1()
	{
		hasStartedAllPlayers++;
		StopAllCoroutines();
		if(hasStartedAllPlayers > players.Length)
		{
			int playerToChose = 1;
			if(players[playerToChose].purchased)
			{
				SelectedPlayer = playerToChose;
				Play();
			}
			else
				BuyPlayer(playerToChose);
		}
	}
	
	private void ChoosePlayer2()
	{
		hasStartedAllPlayers++;
		StopAllCoroutines();
		if(hasStartedAllPlayers > players.Length)
		{
			int playerToChose = 2;
			if(players[playerToChose].purchased)
			{
				SelectedPlayer = playerToChose;
				Play();
			}
			else
				BuyPlayer(playerToChose);
		}
	}
	
	private void ChoosePlayer3()
	{
		hasStartedAllPlayers++;
		StopAllCoroutines();
		if(hasStartedAllPlayers > players.Length)
		{
			int playerToChose = 3;
			if(players[playerToChose].purchased)
			{
				SelectedPlayer = playerToChose;
				Play();
			}
			else
				BuyPlayer(playerToChose);
		}
	}

	private void UnselectPlayer(Player p)
	{
		p.playerCheckmark.transform.parent.GetComponent<UIToggle>().value = false;
		p.playerCheckmark.enabled = false;
		p.playerSprite.spriteName = p.unselectedSpriteName;
		p.playerName.color = unselectedColor;
		p.playerSprite.MakePixelPerfect();
	}

	private void SelectPlayer(Player p)
	{
		p.playerCheckmark.transform.parent.GetComponent<UIToggle>().value = true;
		p.playerCheckmark.enabled = true;
		p.playerSprite.spriteName = p.selectedSpriteName;
		p.playerSprite.MakePixelPerfect();
		p.playerName.color = selectedColor;
	}

	private void Play()
	{
		StartCoroutine(WaitToStart());
	}

	IEnumerator WaitToStart()
	{
		// Waits 0.5 s, shows the loading screen through the menu manager, then waits 0.1 s before
		// loading the scene by name.
		yield return new WaitForSeconds(0.5f);
		manager.ChangeToLoading();

		yield return new WaitForSeconds(0.1f);
		Application.LoadLevel(gameSceneName);
	}

	private string message = "You don't have enough notes to buy this item. Do you want to buy a notes pack?";

	private void BuyPlayer(int index)
	{
		// The index is stored because the popup callbacks take no arguments and read it later.
		currentBuyIndex = index;
		players[index].playerCheckmark.enabled = false;
		
		if(playerItems[index-1] == null)
			return;
		string tempMessage;
		// Price is a string parsed with int.Parse, which throws on non-numeric text. If the wallet
		// can cover the price, a confirm popup opens; otherwise a popup offers a notes pack.
		if(Wallet.HasSoftCurrency(int.Parse(playerItems[index-1].Price)))
		{	
			tempMessage = "Do you want to buy this character for " + playerItems[index-1].Price.ToString()+ "?";

			Popup.ShowMessage("Confirms the purchase?", tempMessage, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedBuyCharacter), new Popup.Button("Cancel", Canceled)});
		}
		else
		{

			tempMessage = message;
			Popup.ShowMessage("Get More Notes", tempMessage, new List<Popup.Button>(){new Popup.Button("Confirm", ConfirmedBuyNotes), new Popup.Button("Cancel", Canceled)});
		}

	}

	/// <summary>
	/// On success the slot is marked purchased but not selected; any other status leaves the slot
	/// unpurchased.
	/// </summary>
	private void ConfirmedBuyCharacter()
	{
		//Try to buy character
		Store.Status buyStatus = Store.BuyItem(playerItems[currentBuyIndex-1]);
		//if the character was bought
		if(buyStatus == Store.Status.BuySuccesfull)
		{
			//enable Player to choose
			SetPurchased(players[currentBuyIndex], currentBuyIndex);
		}
	}
	
	/// <summary>
	/// Returns silently if the pack item is missing or its purchase fails. On success it runs
	/// BuyPlayer again, which reaches the confirm popup if the wallet now covers the price.
	/// </summary>
	private void ConfirmedBuyNotes()
	{
		InAppItem pack = null;
		Item temp = Inventory.GetItem("pack001");
		if(temp != null)
		    pack = (InAppItem)temp.handler;
		else
			return;
		
		Store.Status buyStatus = Store.Status.Error;
		//Try to buy coin pack
		if(pack != null)
		{
		    buyStatus = pack.Buy();
		}
		//if the coin pack was bought
		if(buyStatus != Store.Status.BuySuccesfull)
			return;
		//Buy Character
		BuyPlayer(currentBuyIndex);
	}
	
	/// <summary>
	/// Nothing is restored, so the checkmark that BuyPlayer disabled stays off.
	/// </summary>
	private void Canceled()
	{
		
	}


}
