using System;
using UnityEngine;
using Solmevio.Analytics;
using Solmevio.Patterns;
using Solmevio.Helper;
using System.Xml.Serialization;
using Solmevio;

/// <summary>
/// This data wrapper class is used to save and load the wallet data.
/// </summary>
[Serializable]
public class WalletData : PersistentData
{
	/// <summary>
	/// Used as the persisted file name passed to the base class; renaming it abandons saved
	/// wallets.
	/// </summary>
	public const string fileName = "RenrenorWalletData";
	
	/// <summary>
	/// Constructor
	/// </summary>
	public WalletData() : base(fileName){}
	
	#region serialized fields
	/// <summary>
	/// Initialised inline so a new wallet never has null currency records.
	/// </summary>
	public CurrencyData HardCurrency = new CurrencyData();
	public CurrencyData SoftCurrency = new CurrencyData();
#endregion


	/// <summary>
	/// Loads the data from the xml and returns a new instance of WalletData
	/// </summary>
	public WalletData Load() {
		// A missing or unreadable file yields null; a fresh zeroed wallet is returned instead.
		WalletData walletData = new WalletData().Read<WalletData>();
		if(walletData == null)
		{
			return new WalletData();
		}

		return walletData;
	}
	
	/// <summary>
	/// Saves the wallet data.
	/// </summary>
	public void Save() {
		Write();
	}

	public void Clear()
	{
		// Removes the saved file only; the current in-memory balances are left as they are.
		this.DeleteXML();
	}

	[Serializable]
	public class CurrencyData
	{
		
		public int Available;
		public int TotalEarned;
		public int Spent;
		public int Collected;
		public int Bought;
		public int Advertisement;

		public CurrencyData(){}

		public CurrencyData(int iCurrentCoins, int iTotalCoins, int iCoinsSpent, int iCoinsCollected, int iCoinsBought, int iCoinsAdvertisement)
		{
			Available = iCurrentCoins;
			TotalEarned = iTotalCoins;
			Spent = iCoinsSpent;
			Collected = iCoinsCollected;
			Bought = iCoinsBought;
			Advertisement = iCoinsAdvertisement;
		}


	}

}
