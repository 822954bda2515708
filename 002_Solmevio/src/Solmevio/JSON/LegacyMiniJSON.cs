using System.Collections;

namespace Solmevio.JSON
{
	/// <summary>
	/// The Hashtable form of MiniJSON that the older framework code is written against: objects
	/// read as Hashtable and arrays as ArrayList. Reading and writing hand on to MiniJSON.
	/// </summary>
	public static class LegacyMiniJSON
	{
		#region Public interface

		/// <summary>
		/// A Hashtable, ArrayList, string, long, double, bool or null; null also for text that is
		/// not JSON.
		/// </summary>
		public static object JsonDecode(string sJson)
		{
			return ToLegacy(MiniJSON.Deserialize(sJson));
		}

		/// <summary>
		/// Also writes JsonObjectData values by their ToJsonHashtable() and IHashtableObject values
		/// by their ToHashtable().
		/// </summary>
		public static string JsonEncode(object pValue)
		{
			return MiniJSON.Serialize(ToLegacy(pValue));
		}

		#endregion
		#region Conversion

		/// <summary>
		/// Copies a tree of dictionaries and lists into Hashtables and ArrayLists; the framework's
		/// data objects become the Hashtables they write.
		/// </summary>
		internal static object ToLegacy(object pValue)
		{
			if (pValue is JsonObjectData)
			{
				return ToLegacy(((JsonObjectData)pValue).ToJsonHashtable());
			}

			if (pValue is IHashtableObject)
			{
				return ToLegacy(((IHashtableObject)pValue).ToHashtable());
			}

			if (pValue is IDictionary)
			{
				Hashtable pTable = new Hashtable();
				foreach (DictionaryEntry pEntry in (IDictionary)pValue)
				{
					pTable[pEntry.Key.ToString()] = ToLegacy(pEntry.Value);
				}

				return pTable;
			}

			if (pValue is IEnumerable && !(pValue is string))
			{
				ArrayList lArray = new ArrayList();
				foreach (object pItem in (IEnumerable)pValue)
				{
					lArray.Add(ToLegacy(pItem));
				}

				return lArray;
			}

			return pValue;
		}

		#endregion
	}
}
