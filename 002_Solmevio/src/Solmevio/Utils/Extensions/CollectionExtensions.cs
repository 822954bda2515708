using System.Collections;
using System.Collections.Generic;

namespace Solmevio.Utils.Extensions
{
	public static class CollectionExtensions
	{
		public static Hashtable ToHashtable<TKey, TValue>(this Dictionary<TKey, TValue> dValues)
		{
			Hashtable pHashtable = new Hashtable();
			if (dValues != null)
			{
				foreach (KeyValuePair<TKey, TValue> pEntry in dValues)
				{
					pHashtable[pEntry.Key] = pEntry.Value;
				}
			}
			return pHashtable;
		}

		/// <summary>
		/// A random element, or the default value for a null or empty array.
		/// </summary>
		public static T GetRandomElement<T>(this T[] vValues)
		{
			if (vValues == null || vValues.Length == 0)
			{
				return default(T);
			}
			return vValues[UnityEngine.Random.Range(0, vValues.Length)];
		}
	}
}
