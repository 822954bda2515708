/*
 * Runs an asynchronous web-store purchase as a Unity component. Initialize must receive a config
 * before anything else works. Available then also requires the component to be active and the
 * config enabled. CanShowStore gates access by player tags, and AcceptsCurrency checks a currency
 * code against the config's accepted flags. The Buy coroutine validates the product, runs
 * CreateNewOrder to get an order code from the web service, and reports that code and a checkout
 * URL through its callback. The order and completion fields are shared by every running Buy, so
 * overlapping purchases on one instance see the same order.
 */
using UnityEngine;
using System.Collections;
using Solmevio.Web;
using Solmevio.SPOT.Server;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System;
using Solmevio.Patterns;
using Solmevio.JSON;
using Solmevio.Utils.Extensions;
using Solmevio.Localization;

namespace Solmevio.AsyncStore
{
    public class RenrenorBaseAsyncStore : MonoBehaviour
    {
        private const string DEBUG_TITLE = "[RenrenorAsyncStore]: ";

        private bool m_bHasRequestCompleted;
        private bool m_bInitialized;
        private IRenrenorAsyncStoreConfig m_pConfig;
        private string m_sOrder;

        public void Initialize(IRenrenorAsyncStoreConfig pConfig)
        {
            // A second call is ignored with a warning, so the first config stays in place.
            if (m_bInitialized)
            {
                Debug.LogWarning(DEBUG_TITLE + "Already initialized!");
                return;
            }

            // A null config leaves the component uninitialized, so Initialize can still be called
            // again later with a valid one.
            if (pConfig != null)
            {
                m_pConfig = pConfig;
                m_bInitialized = true;
            }
            else
            {
                Debug.LogWarning(DEBUG_TITLE + "RenrenorBoaCompraConfig.xml cannot be null!");
            }
        }

        /// <summary>
        /// Checks if store accepts currency with given code.
        /// </summary>
        /// <param name="sCurrencyCode">ISO 4217 currency code, see https://en.wikipedia.org/wiki/ISO_4217</param>
        public bool AcceptsCurrency(string sCurrencyCode)
        {
            RenrenorAsyncStoreCurrency eCurrency;
            // Only the found/not-found result is used; the matched value is discarded.
            return TryGetCurrency(sCurrencyCode, out eCurrency);
        }

        /// <summary>
        /// Checks if store accepts the giver currency.
        /// </summary>
        public bool AcceptsCurrency(RenrenorAsyncStoreCurrency eCurrencyCode)
        {
            RenrenorAsyncStoreCurrency eCurrency;
            // Goes through GetCode, so a value with no code, such as a combination of flags,
            // yields an empty string and returns false.
            if (TryGetCurrency(eCurrencyCode.GetCode(), out eCurrency) == false)
            {
                return false;
            }

            return true;
        }

        private bool TryGetCurrency(string sCurrencyCode, out RenrenorAsyncStoreCurrency eResult)
        {
            // The enum's zero value is what the caller receives whenever no match is found.
            eResult = default(RenrenorAsyncStoreCurrency);

            if (string.IsNullOrEmpty(sCurrencyCode) == false)
            {
                var pCurrencies = (RenrenorAsyncStoreCurrency[])Enum.GetValues(typeof(RenrenorAsyncStoreCurrency));
                foreach (var pCurrency in pCurrencies)
                {
                    // Needs m_pConfig set by Initialize, otherwise a non-empty code throws here. A
                    // currency matches when its code equals the input and its flag is set in
                    // AcceptedCurrencies. Example: with EURO and REAL accepted, "BRL" returns
                    // REAL, while "USD" falls through to false.
                    if (sCurrencyCode == pCurrency.GetCode() && (m_pConfig.AcceptedCurrencies & pCurrency) == pCurrency)
                    {
                        eResult = pCurrency;
                        return true;
                    }
                }
            }

            // Reached for empty codes as well as for unknown or unaccepted ones.
            Debug.Log(DEBUG_TITLE + sCurrencyCode + " is not valid currency for BoaCompra!");

            return false;
        }

        private bool Available
        {
            get
            {
                if (m_pConfig == null)
                {
                    return false;
                }

                // isActiveAndEnabled requires the GameObject to be active and this component
                // enabled, so a disabled component reports unavailable even when configured.
                return m_bInitialized && isActiveAndEnabled && m_pConfig.Enabled;
            }
        }

        /// <summary>
        /// Returns false if store is disabled or player doesn't have permissions to use this store.
        /// </summary>
        public bool CanShowStore(string[] lPlayerTags)
        {
            if (Available == false)
            {
                return false;
            }

            // A null player tag array blocks access even when the store defines no tags, because
            // this check runs before the empty-tags case.
            if (lPlayerTags == null || m_pConfig.PlayerTags == null)
            {
                return false;
            }

            /* Player has access to store if:
             *      store has no player tags;
             *      user has at least one player tag match.
             */
            if (m_pConfig.PlayerTags.Count <= 0)
            {
                return true;
            }

            // One shared tag is enough. Example: store tags [beta] with player tags [vip, beta]
            // return true at the second player tag.
            for (int i = 0; i < lPlayerTags.Length; i++)
            {
                if (m_pConfig.PlayerTags.Contains(lPlayerTags[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private string GetLanguage()
        {
            string sLanguage;

            // Portuguese maps to "pt-BR" and Spanish to "es"; every other language falls back to
            // "en" for the checkout page.
            switch (Lokaki.GetCurrentLanguage())
            {
                case Lokaki.LANGUAGES.Portuguese: sLanguage = "pt-BR"; break;
                case Lokaki.LANGUAGES.Spanish: sLanguage = "es"; break;
                default: sLanguage = "en"; break;
            }

            return sLanguage;
        }

        /// <param name="OnOrderPlaced">
        /// Called when the async request is done. 
        /// If it succeeds first parameter is the order code and second is the URLs to open in browser. 
        /// If it fails the parameters are null.
        /// </param>
        public IEnumerator Buy(IRenrenorAsyncStoreProduct pStoreProduct, Action<string, string> OnOrderPlaced)
        {
            // Each early exit calls OnOrderPlaced with two nulls and then ends the coroutine.
            if (Available == false || pStoreProduct == null)
            {
                Debug.LogWarning(DEBUG_TITLE + "Either the store is not available or product is null!");

                if (OnOrderPlaced != null)
                {
                    OnOrderPlaced(null, null);
                }

                yield break;
            }

            RenrenorAsyncStoreCurrency eCurrency;
            if (TryGetCurrency(pStoreProduct.CurrencyCode, out eCurrency) == false)
            {
                Debug.LogWarning(DEBUG_TITLE + "Invalid currency! Check if store accepts currency before invoking the store!");

                if (OnOrderPlaced != null)
                {
                    OnOrderPlaced(null, null);
                }

                yield break;
            }

            //  Create new Order for the selected package
            yield return StartCoroutine(CreateNewOrder(pStoreProduct));

            // CreateNewOrder has run to completion by now and leaves m_sOrder null on any failure.
            // This one check therefore covers a bad price, a refused request and an unreadable
            // response alike.
            if (string.IsNullOrEmpty(m_sOrder))
            {
                Debug.LogWarning(DEBUG_TITLE + "The order is invalid !");

                if (OnOrderPlaced != null)
                {
                    OnOrderPlaced(null, null);
                }

                yield break;
            }

            //  Build URL String
            string sUrl = m_pConfig.AsyncStoreCheckoutURL + "?" +
                            "order=" + WWW.EscapeURL(m_sOrder) +
                            "&language=" + GetLanguage();

            // Only the order is URL-escaped. Example: order "A1B2" in Portuguese gives the
            // checkout URL followed by "?order=A1B2&language=pt-BR", passed as the second callback
            // argument.
            if (OnOrderPlaced != null)
            {
                OnOrderPlaced(m_sOrder, sUrl);
            }
        }

        private IEnumerator CreateNewOrder(IRenrenorAsyncStoreProduct pStoreProduct)
        {
            // Cleared first, so a failed or skipped request never leaves an earlier order for Buy
            // to pick up.
            m_sOrder = null;

            if (pStoreProduct != null && Available)
            {
                float fPrice;
                // Invariant culture makes "4.99" parse the same on any device locale. An
                // unparsable price ends here before any request, with m_sOrder still null. The
                // price is then sent in cents: "4.99" gives RoundToInt(4.99f * 100) = 499, with
                // the rounding absorbing float error.
                if (float.TryParse(pStoreProduct.Price, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fPrice) == false)
                {
                    yield break;
                }

                //  Build create order Data
                //  Price on the API received in cents
                int price = Mathf.RoundToInt(fPrice * 100);
                int game_id = m_pConfig.GameID;
                string currency_code = pStoreProduct.CurrencyCode;
                string description = pStoreProduct.Description;
                string product_identifier = pStoreProduct.ProductIdentifier;

                Hashtable pOrderItem = new Hashtable();
                // A missing description falls back to "Package " plus the title. That text is used
                // both inside the item and as the top-level description.
                if (string.IsNullOrEmpty(description))
                {
                    description = "Package " + pStoreProduct.Title;
                }

                pOrderItem.Add("item_description", description);
                pOrderItem.Add("item_price", price);
                pOrderItem.Add("product_identifier", pStoreProduct.ProductIdentifier);
                ArrayList lArray = new ArrayList();
                lArray.Add(pOrderItem);

                // order_data is a JSON array holding a single object with item_description,
                // item_price in cents and product_identifier.
                string order_data = LegacyMiniJSON.JsonEncode(lArray);

                //  Make the call to BoaCompras API
                m_bHasRequestCompleted = false;
                // The completion flag was reset just before this call, and the callback sets it
                // again whether or not the request passed.
                RenrenorWebServiceBase.GetInstance().CreateNewAsyncStoreOrder(game_id,
                                                                    price,
                                                                    currency_code,
                                                                    description,
                                                                    order_data,
                                                                    product_identifier,
                                                                    (int passed, string act, string result, JsonObjectHelper resultJson) =>
                                                                    {
                                                                        // Only passed == 1 reads an order; any other value
                                                                        // leaves m_sOrder null from the reset above.
                                                                        if (passed == 1)
                                                                        {
                                                                            try
                                                                            {
                                                                                // Any exception while reading result.order is caught
                                                                                // and becomes a null order instead of escaping the
                                                                                // callback.
                                                                                JsonObjectHelper json_info = new JsonObjectHelper(resultJson.GetHastable("result"));
                                                                                m_sOrder = json_info.GetString("order");
                                                                            }
                                                                            catch
                                                                            {
                                                                                m_sOrder = null;
                                                                            }
                                                                        }
                                                                        // Set on every path, so the wait loop below ends
                                                                        // once the callback has run.
                                                                        m_bHasRequestCompleted = true;
                                                                    });

                //  Wait for the request to complete
                while (m_bHasRequestCompleted == false)
                {
                    // Yields once per frame until the callback runs. If the web service never
                    // calls back, this coroutine and Buy never finish.
                    yield return null;
                }
            }
        }
    }
}
