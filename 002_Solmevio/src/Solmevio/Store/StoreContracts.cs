/*
 * Contracts for in-app purchasing. A store is initialized with a product list and an optional
 * callback for the product request. It finds products by name or identifier, buys by name or by
 * product with separate success, failure and cancel callbacks, and restores purchases. A validator
 * checks one PurchaseValidationData or a list of them and reports a PurchaseValidationResult with
 * each record. The store's SavePurchaseValidationData turns a product identifier and receipt into
 * that same record type, and its OnPurchaseValidated, OnPurchaseNotValidated and
 * OnValidationFinished members take the validation outcome back.
 */
using System;
using System.Collections.Generic;
using Solmevio.Web;

namespace Solmevio.Store
{
    public interface IRenrenorStore
    {
        void Initialize(List<RenrenorStoreProduct> lProducts, OnRequestProductCallback dRequestProductInfoHandler = null);

        bool IsInitialized { get; set; }

        bool IsAvailable { get; }

        bool IsPurchasing { get; set; }

        string StoreType { get; }

        bool IsRestorePurchasesAvailable { get; }

        void Purchase(string sProductName, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel);

        void Purchase(RenrenorStoreProduct pProduct, int iAmount, Action<string> delOnSuccess, Action<string> delOnFail, Action<string> delOnCancel);

        void RestorePurchases(Action<bool> bHasPurchases);

        void Reset();

        List<RenrenorStoreProduct> AvailableProducts { get; }

        RenrenorStoreProduct PurchasingProduct { get; }

        RenrenorStoreProduct GetProductByName(string sName);

        RenrenorStoreProduct GetProductByIdentifier(string sIdentifier);

        PurchaseValidationData SavePurchaseValidationData(string sProductIdentifier, string sTransactionReceipt);

        void OnPurchaseValidated(PurchaseValidationData dPurchaseData);

        void OnPurchaseNotValidated(PurchaseValidationData dPurchaseData);

        void OnValidationFinished();
    }

    public interface IPurchaseValidator
    {
        void ValidatePurchase(PurchaseValidationData dPurchaseParameters, Action<PurchaseValidationResult, PurchaseValidationData> dDone = null);

        void ValidatePurchases(List<PurchaseValidationData> lPurchases, Action<PurchaseValidationResult, PurchaseValidationData> dStepFinished = null, Action dDone = null);
    }

    /// <summary>
    /// The upper-case names are aliases with the same values, so CONSUMABLE == Consumable is true
    /// and a switch cannot list both as cases.
    /// </summary>
    public enum RenrenorProductType
    {
        Consumable = 0,
        NonConsumable = 1,
        Subscription = 2,

        CONSUMABLE = Consumable,
        NON_CONSUMABLE = NonConsumable,
    }

    public delegate void OnRequestProductCallback(bool bError, string sMessage);

    /// <summary>
    /// Several names share each value, so ToString on value 3 may print any of its four names;
    /// compare values, not names, and a switch can hold only one label per value.
    /// </summary>
    public enum PurchaseValidationResult
    {
        RequestSuccessful = 0,
        RequestTampered = 1,
        ResponseInvalid = 2,
        RequestTimeout = 3,
        RequestConnectionError = 4,

        // Names the game uses. A refused receipt is a tampered request (the entry is dropped);
        // no failure maps to success.
        SUCCESS = RequestSuccessful,
        Success = RequestSuccessful,
        STATUS_OK = RequestSuccessful,
        RECEIPT_INVALID = RequestTampered,
        ERROR = ResponseInvalid,
        TIMEOUT = RequestTimeout,
        SERVER_TIMEOUT = RequestTimeout,
        ValidateFailed = RequestTimeout,
        CONNECTION_ERROR = RequestConnectionError,
        SERVER_TOKEN_ERROR = RequestConnectionError,
        ValidateCanceled = RequestConnectionError,
    }

    /// <summary>
    /// Extra arguments arrive untyped through params object[], so an implementation must cast them
    /// itself.
    /// </summary>
    public delegate void StoreSynchronizationDelegate(RenrenorWebRequestCallback callback, params object[] args);
}
