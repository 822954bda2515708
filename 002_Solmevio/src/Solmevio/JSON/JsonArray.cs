using System.Collections;

namespace Solmevio.JSON
{
	/// <summary>
	/// A JSON array as JsonObjectHelper.ToArray gives it: an ArrayList that also reads as an
	/// array of its objects (an item that is no object reads as null).
	/// </summary>
	public class JsonArray : ArrayList
	{
		public JsonArray(ICollection pItems) : base(pItems)
		{
		}

		public static implicit operator Hashtable[](JsonArray lArray)
		{
			if (lArray == null)
			{
				return null;
			}

			Hashtable[] vObjects = new Hashtable[lArray.Count];
			for (int i = 0; i < vObjects.Length; i++)
			{
				vObjects[i] = lArray[i] as Hashtable;
			}

			return vObjects;
		}
	}
}
