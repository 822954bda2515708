#region USING_DIRECTIVES
using UnityEngine;
using System.Collections.Generic;
#endregion

namespace Solmevio.Store
{
	/// <summary>
    /// Holds the product catalog and the purchase validator used to initialize the stores.
	/// </summary>
    public class RenrenorStoreConfig
    {
        /// <summary>
        /// The Product Dictionary should contain all the products available to the user.
        /// Key: The string value of the store in which the product list shall be verified. eg. SolmevioStores.Facebook "Facebook"
        /// Value: A list of RenrenorStoreProducts. Contains all the available products of the matching store.
        /// </summary>
        public Dictionary<string, List<RenrenorStoreProduct>> ProductDictionary;

        /// <summary>
        /// Starts with an empty dictionary. A store whose StoreType has no key here is skipped at
        /// initialization with a warning.
        /// </summary>
        public RenrenorStoreConfig()
        {
            ProductDictionary = new Dictionary<string, List<RenrenorStoreProduct>>();
        }

        /// <summary>
        /// A validator takes in a dictionary and performs a server side validation to determine wether the given transaction is valid.
        /// <seealso cref="IPurchaseValidator"/>
        /// </summary>
        /// <value>The purchase validator.</value>
        public IPurchaseValidator PurchaseValidator{ get; set; }
    }
}
