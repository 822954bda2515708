/*
 * Drives RenrenorStoreManager over a RenrenorUnityIAP billing child, using Unity's test purchasing
 * backend. CreateStore initializes a file system first, then the store with two products. It waits
 * for the init callback and requires that it reports no error. A scripted validator stands in for
 * the server and answers from a queue. Because it answers synchronously, each ValidateAllPurchases
 * call has finished before the next assert runs.
 */
using System;
using System.Collections.Generic;
using Solmevio.FileSystem;
using Solmevio.FileSystem.NativeImplementation;
using Solmevio.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : EngineTest
{
	// The game's receipt validation asks its server; this one answers from a script.
	private class ScriptedValidator : IPurchaseValidator
	{
		/// <summary>
		/// Answers are taken in order, one per purchase checked, and every product id passed in is
		/// recorded.
		/// </summary>
		public readonly Queue<PurchaseValidationResult> m_qAnswers = new Queue<PurchaseValidationResult>();
		public readonly List<string> m_lSeen = new List<string>();

		public void ValidatePurchase(PurchaseValidationData pPurchase, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null)
		{
			m_lSeen.Add(pPurchase.ProductIdentifier);
			dDone(m_qAnswers.Dequeue(), pPurchase);
		}

		public void ValidatePurchases(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null)
		{
			foreach (PurchaseValidationData pPurchase in lPurchases)
			{
				ValidatePurchase(pPurchase, dStepFinished);
			}
			dDone();
		}
	}

	/// <summary>
	/// Builds a product whose header ties it to the UnityIAP store type.
	/// </summary>
	private static RenrenorStoreProduct Product(string sName, string sIdentifier, RenrenorProductType eType)
	{
		RenrenorStoreProduct pProduct = new RenrenorStoreProduct();
		pProduct.SetProductHeader(sName, RenrenorUnityIAP.STORE_TYPE, sIdentifier, eType);
		return pProduct;
	}

	private static RenrenorStoreManager CreateStore(RenrenorStoreConfig pConfig)
	{
		GameObject pFiles = new GameObject("FileSystem");
		new GameObject("Implementation").AddComponent<RenrenorDesktopFileSystemImplementation>().transform.SetParent(pFiles.transform);
		pFiles.AddComponent<RenrenorFileSystem>().Initialize(new RenrenorFileSystemConfig(true, "store", CompressionType.GZIP, HashType.SHA_1));

		GameObject pRoot = new GameObject("Store");
		RenrenorStoreManager pManager = pRoot.AddComponent<RenrenorStoreManager>();
		GameObject pBilling = new GameObject("UnityIAP");
		pBilling.transform.SetParent(pRoot.transform);
		pBilling.AddComponent<RenrenorUnityIAP>();

		// Products are configured per store type, keyed by the billing store's type constant.
		pConfig.ProductDictionary[RenrenorUnityIAP.STORE_TYPE] = new List<RenrenorStoreProduct>
		{
			Product("gems_1", "com.runner.gems_1", RenrenorProductType.Consumable),
			Product("no_ads", "com.runner.no_ads", RenrenorProductType.NonConsumable)
		};
		string sResult = null;
		// The callback string starts with the error flag, so a result starting with "False" means
		// initialization succeeded.
		pManager.Initialize(pConfig, (bError, sMessage) => sResult = bError + " " + sMessage);
		Assert.True(RunUntil(() => sResult != null, 100));
		Assert.StartsWith("False", sResult);
		return pManager;
	}

	[Fact]
	public void StoreListsTheConfiguredProductsAndPurchasesAnswerUnpaid()
	{
		RenrenorStoreManager pManager = CreateStore(new RenrenorStoreConfig());

		Assert.True(pManager.IsInitialized);
		Assert.True(pManager.IsStoreAvailable());
		Assert.Equal(new[] { "com.runner.gems_1", "com.runner.no_ads" }, pManager.GetIdentifiersByStore(RenrenorUnityIAP.STORE_TYPE));
		RenrenorStoreProduct pGems = pManager.GetProductByIdentifier("com.runner.gems_1");
		Assert.Equal("gems_1", pGems.Name);
		// The currency code is not set by the test; it comes from the billing side.
		Assert.Equal("USD", pGems.CurrencyCode);
		Assert.True(pGems.IsEnabled());

		List<string> lOutcomes = new List<string>();
		pManager.PurchaseProductByProductName("gems_1", 1, s => lOutcomes.Add("paid"), s => lOutcomes.Add("failed " + s), s => lOutcomes.Add("cancelled"));
		pManager.PurchaseProductByProductName("unknown", 1, s => lOutcomes.Add("paid"), s => lOutcomes.Add("failed " + s), s => lOutcomes.Add("cancelled"));
		EngineHost.RunFrames(5);

		Assert.Equal(2, lOutcomes.Count);
		// An ordinary test purchase is not paid and ends in failure naming PaymentDeclined. An
		// unknown product name fails with "NO STORE FOUND". Neither leaves a purchase waiting for
		// validation.
		Assert.Contains("PaymentDeclined", lOutcomes[0]);
		Assert.Equal("failed NO STORE FOUND", lOutcomes[1]);
		Assert.False(pManager.HasUnvalidatedPurchases());
	}

	[Fact]
	public void PaidPurchasesWaitForValidationUntilTheServerAnswers()
	{
		ScriptedValidator pValidator = new ScriptedValidator();
		RenrenorStoreManager pManager = CreateStore(new RenrenorStoreConfig { PurchaseValidator = pValidator });
		string sReceipt = null;
		// Makes the next purchase succeed with this receipt. The escaped nested payload carries
		// order id "o-1", which the success callback's string is checked for.
		UnityPurchasing.TestMakeNextPurchasePaid("{\"Store\":\"GooglePlay\",\"TransactionID\":\"t-1\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"orderId\\\\\\\":\\\\\\\"o-1\\\\\\\"}\\\",\\\"signature\\\":\\\"c2ln\\\"}\"}");
		pManager.PurchaseProductByProductName("gems_1", 1, s => sReceipt = s, s => sReceipt = "failed " + s, s => sReceipt = "cancelled");
		EngineHost.RunFrames(2);
		Assert.Contains("o-1", sReceipt);
		// A paid purchase stays unvalidated until the validator confirms it.
		Assert.True(pManager.HasUnvalidatedPurchases());

		// A server that cannot answer keeps the purchase for the next try.
		List<PurchaseValidationResult> lResults = new List<PurchaseValidationResult>();
		// A timeout answer keeps the purchase, so a later call tries it again.
		pValidator.m_qAnswers.Enqueue(PurchaseValidationResult.RequestTimeout);
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (eResult, pData) => lResults.Add(eResult));
		Assert.True(pManager.HasUnvalidatedPurchases());

		pValidator.m_qAnswers.Enqueue(PurchaseValidationResult.RequestSuccessful);
		pManager.ValidateAllPurchases(RenrenorStoreManager.SEQUENTIAL_VALIDATION, (eResult, pData) => lResults.Add(eResult));
		Assert.False(pManager.HasUnvalidatedPurchases());
		Assert.Equal(new[] { PurchaseValidationResult.RequestTimeout, PurchaseValidationResult.RequestSuccessful }, lResults);
		// The same product was sent both times, first with the timeout and then with the success.
		Assert.Equal(new[] { "com.runner.gems_1", "com.runner.gems_1" }, pValidator.m_lSeen);

		pManager.ValidateAllPurchases();
		// Nothing is left to validate, so the validator is not called again.
		Assert.Equal(2, pValidator.m_lSeen.Count);
		// A store whose config has no validator throws when asked to validate.
		Assert.Throws<Solmevio.Exceptions.Store.NoValidatorDefinedException>(() => CreateStore(new RenrenorStoreConfig()).ValidateAllPurchases());
	}
}
