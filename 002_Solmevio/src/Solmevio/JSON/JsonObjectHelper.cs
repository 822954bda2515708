using System;
using System.Collections;
using System.Globalization;

namespace Solmevio.JSON
{
	/// <summary>
	/// Typed reading of a decoded JSON object (a Hashtable) or array (an ArrayList). Reading never
	/// throws: a missing key, or a value that is not of the asked kind, gives the default.
	/// </summary>
	public class JsonObjectHelper
	{
		#region Fields

		private readonly Hashtable m_pObject;

		private readonly ArrayList m_lArray;

		#endregion
		#region Constructors

		/// <summary>
		/// Text that is not a JSON object or array leaves the helper not initialized.
		/// </summary>
		public JsonObjectHelper(string sJson) : this(LegacyMiniJSON.JsonDecode(sJson))
		{
		}

		/// <summary>
		/// Wraps a Hashtable or ArrayList as it is (no copy); other dictionaries and lists are
		/// copied into that form.
		/// </summary>
		public JsonObjectHelper(object pData)
		{
			if (!(pData is Hashtable) && !(pData is ArrayList))
			{
				pData = (pData is IDictionary || pData is IList) ? LegacyMiniJSON.ToLegacy(pData) : null;
			}

			m_pObject = pData as Hashtable;
			m_lArray = pData as ArrayList;
		}

		#endregion
		#region Public interface

		public bool IsInitialized()
		{
			return m_pObject != null || m_lArray != null;
		}

		public bool ContainsKey(string sKey)
		{
			return m_pObject != null && sKey != null && m_pObject.ContainsKey(sKey);
		}

		public Hashtable ToHashtable()
		{
			return m_pObject;
		}

		public string GetString(string sKey, string sDefault = "")
		{
			object pValue = Get(sKey);
			if (pValue == null)
			{
				return sDefault;
			}

			// Numbers keep the form JSON gives them ("3", "2.5"), whatever the culture.
			return pValue is IFormattable ? ((IFormattable)pValue).ToString(null, CultureInfo.InvariantCulture) : pValue.ToString();
		}

		public int GetInt(string sKey, int iDefault = 0)
		{
			double fValue;
			return ToNumber(Get(sKey), out fValue) ? (int)fValue : iDefault;
		}

		public long GetLong(string sKey, long iDefault = 0)
		{
			object pValue = Get(sKey);
			long iValue;

			// Longs are read directly, since a double cannot hold all of them.
			if (pValue is long || pValue is int)
			{
				return Convert.ToInt64(pValue);
			}

			if (pValue is string && long.TryParse((string)pValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out iValue))
			{
				return iValue;
			}

			double fValue;
			return ToNumber(pValue, out fValue) ? (long)fValue : iDefault;
		}

		public float GetFloat(string sKey, float fDefault = 0)
		{
			double fValue;
			return ToNumber(Get(sKey), out fValue) ? (float)fValue : fDefault;
		}

		/// <summary>
		/// true, "true" (any case) and non-zero numbers are true.
		/// </summary>
		public bool GetBool(string sKey, bool bDefault = false)
		{
			object pValue = Get(sKey);
			bool bValue;
			double fValue;

			if (pValue is bool)
			{
				return (bool)pValue;
			}

			if (pValue is string && bool.TryParse((string)pValue, out bValue))
			{
				return bValue;
			}

			return ToNumber(pValue, out fValue) ? fValue != 0 : bDefault;
		}

		/// <summary>
		/// The enum from its name (any case) or number; default(T) when missing or unknown.
		/// </summary>
		public T GetEnum<T>(string sKey) where T : struct, Enum
		{
			object pValue = Get(sKey);
			T eValue;
			double fValue;

			if (pValue is string && Enum.TryParse<T>((string)pValue, true, out eValue))
			{
				return eValue;
			}

			if (!(pValue is string) && ToNumber(pValue, out fValue))
			{
				return (T)Enum.ToObject(typeof(T), (long)fValue);
			}

			return default(T);
		}

		/// <summary>
		/// The object at the key; a JSON text there is decoded. Null when there is none.
		/// </summary>
		public Hashtable GetHastable(string sKey)
		{
			object pValue = Get(sKey);
			if (pValue is string)
			{
				pValue = LegacyMiniJSON.JsonDecode((string)pValue);
			}

			return pValue is Hashtable ? (Hashtable)pValue : (pValue is IDictionary ? (Hashtable)LegacyMiniJSON.ToLegacy(pValue) : null);
		}

		/// <summary>
		/// A copy of the array at the key, or with no key of the array this helper wraps; a JSON
		/// text there is decoded. Null when there is none.
		/// </summary>
		public JsonArray ToArray(string sKey = null)
		{
			object pValue = sKey == null ? (object)m_lArray : Get(sKey);
			if (pValue is string)
			{
				pValue = LegacyMiniJSON.JsonDecode((string)pValue);
			}

			if (pValue is IList)
			{
				return new JsonArray((IList)pValue);
			}

			return null;
		}

		/// <summary>
		/// The numbers of the array at the key (an item that is no number reads 0); null when there
		/// is no array.
		/// </summary>
		public int[] ToIntArray(string sKey)
		{
			ArrayList lArray = ToArray(sKey);
			if (lArray == null)
			{
				return null;
			}

			int[] vValues = new int[lArray.Count];
			for (int i = 0; i < vValues.Length; i++)
			{
				double fValue;
				vValues[i] = ToNumber(lArray[i], out fValue) ? (int)fValue : 0;
			}

			return vValues;
		}

		/// <summary>
		/// The texts of the array at the key (null items stay null); null when there is no array.
		/// </summary>
		public string[] ToStringArray(string sKey)
		{
			ArrayList lArray = ToArray(sKey);
			if (lArray == null)
			{
				return null;
			}

			string[] vValues = new string[lArray.Count];
			for (int i = 0; i < vValues.Length; i++)
			{
				vValues[i] = lArray[i] != null ? Convert.ToString(lArray[i], CultureInfo.InvariantCulture) : null;
			}

			return vValues;
		}

		#endregion
		#region Arrays of data objects

		public static T[] ParseJsonArray<T>(string sJson) where T : JsonObjectData, new()
		{
			return ParseJsonArray<T>(new JsonObjectHelper(sJson));
		}

		public static T[] ParseJsonArray<T>(JsonObjectHelper pHelper) where T : JsonObjectData, new()
		{
			return ParseJsonArray<T>(pHelper != null ? pHelper.ToArray() : null);
		}

		/// <summary>
		/// One T a item, filled by its FromJsonObject; items that are already a T are kept. No
		/// array gives an empty one.
		/// </summary>
		public static T[] ParseJsonArray<T>(ArrayList lItems) where T : JsonObjectData, new()
		{
			if (lItems == null)
			{
				return new T[0];
			}

			T[] vItems = new T[lItems.Count];
			for (int i = 0; i < vItems.Length; i++)
			{
				vItems[i] = lItems[i] as T;
				if (vItems[i] == null)
				{
					vItems[i] = new T();
					vItems[i].FromJsonObject(lItems[i] is string ? new JsonObjectHelper((string)lItems[i]) : new JsonObjectHelper(lItems[i]));
				}
			}

			return vItems;
		}

		public static string EncodeJsonArray(JsonObjectData[] vItems)
		{
			return LegacyMiniJSON.JsonEncode(vItems);
		}

		#endregion
		#region Private methods

		private object Get(string sKey)
		{
			return ContainsKey(sKey) ? m_pObject[sKey] : null;
		}

		/// <summary>
		/// Numbers, and texts that read as numbers (invariant culture), as a double.
		/// </summary>
		private static bool ToNumber(object pValue, out double fValue)
		{
			if (pValue is string)
			{
				return double.TryParse((string)pValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue);
			}

			if (pValue is IConvertible && !(pValue is bool) && !(pValue is char) && !(pValue is DateTime))
			{
				fValue = Convert.ToDouble(pValue, CultureInfo.InvariantCulture);
				return true;
			}

			fValue = 0;
			return false;
		}

		#endregion
	}
}
