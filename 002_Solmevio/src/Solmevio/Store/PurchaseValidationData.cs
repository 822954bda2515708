/*
 * Holds one pending purchase as a string-to-string map that converts to and from JSON Hashtables.
 * Equals and GetHashCode look only at the identity keys, which are found once by reflection and
 * then cached in a static list. So two records with the same values under those keys are equal
 * even when their other entries differ, which lets the pending list spot the same purchase saved
 * twice.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Solmevio.JSON;

namespace Solmevio.Store
{
	/// <summary>
	/// A purchase waiting for validation, as saved in the pending-validation list: key/value
	/// pairs (store type, product identifier, receipt, and whatever the store adds).
	/// </summary>
	public class PurchaseValidationData : JsonObjectData
	{
		public const string STORE_TYPE = "StoreType";

		private static List<string> m_lIdentityKeys;

		protected Dictionary<string, string> m_dData = new Dictionary<string, string>();

		public void Add(string sKey, string sValue)
		{
			// Overwrites an existing key instead of throwing.
			m_dData[sKey] = sValue;
		}

		public string SellerStoreType
		{
			get { return GetValue(STORE_TYPE); }
		}

		public string ProductIdentifier
		{
			get { return GetValue(RenrenorBaseStore.SAVE_PRODUCT_IDENTIFIER); }
		}

		public string TransactionReceipt
		{
			get { return GetValue(RenrenorBaseStore.SAVE_TRANSACTION_RECEIPT); }
		}

		/// <summary>
		/// The value saved under the key; a missing key throws, as in a dictionary.
		/// </summary>
		public string this[string sKey]
		{
			get { return m_dData[sKey]; }
		}

		/// <summary>
		/// A missing key gives null here, unlike the indexer; the named properties rely on this.
		/// </summary>
		private string GetValue(string sKey)
		{
			string sValue;
			return m_dData.TryGetValue(sKey, out sValue) ? sValue : null;
		}

		#region JSON

		public override Hashtable ToJsonHashtable()
		{
			Hashtable pTable = new Hashtable();
			foreach (KeyValuePair<string, string> pPair in m_dData)
			{
				pTable[pPair.Key] = pPair.Value;
			}
			return pTable;
		}

		public override void FromJsonObject(JsonObjectHelper pData)
		{
			// Clears first, so a null or uninitialized helper leaves the record empty. Values that
			// are not strings are kept as their ToString text, and null stays null.
			m_dData.Clear();
			if (pData != null && pData.IsInitialized())
			{
				foreach (DictionaryEntry pEntry in pData.ToHashtable())
				{
					m_dData[pEntry.Key.ToString()] = pEntry.Value != null ? pEntry.Value.ToString() : null;
				}
			}
		}

		#endregion
		#region Identity

		/// <summary>
		/// The keys marked [ValidationDataKey] on RenrenorBaseStore.
		/// </summary>
		private static List<string> GetIdentityKeys()
		{
			if (m_lIdentityKeys == null)
			{
				m_lIdentityKeys = new List<string>();
				foreach (FieldInfo pField in typeof(RenrenorBaseStore).GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if (pField.IsDefined(typeof(ValidationDataKey), false))
					{
						// The key is the field's string value, not the field's name.
						m_lIdentityKeys.Add((string)pField.GetValue(null));
					}
				}
			}
			return m_lIdentityKeys;
		}

		public override bool Equals(object pOther)
		{
			PurchaseValidationData pData = pOther as PurchaseValidationData;
			if (pData == null)
			{
				return false;
			}

			foreach (string sKey in GetIdentityKeys())
			{
				// String != compares by value and with case. A key missing from both records
				// counts as equal (null == null).
				if (GetValue(sKey) != pData.GetValue(sKey))
				{
					return false;
				}
			}
			return true;
		}

		public override int GetHashCode()
		{
			int iHash = 17;
			foreach (string sKey in GetIdentityKeys())
			{
				string sValue = GetValue(sKey);
				// Walks the same keys in the same order as Equals, so equal records hash alike. A
				// null value adds 0; for example, one key that is null in both records gives
				// 17*31+0 = 527.
				iHash = iHash * 31 + (sValue == null ? 0 : sValue.GetHashCode());
			}
			return iHash;
		}

		public override string ToString()
		{
			// A missing value shows as empty text; a null store type gives ":" followed by the
			// product id.
			return SellerStoreType + ":" + ProductIdentifier;
		}

		#endregion
	}
}
