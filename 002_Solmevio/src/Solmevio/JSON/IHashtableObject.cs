/*
 * Converts an object to a Hashtable and fills it back from one.
 */
using System.Collections;
namespace Solmevio.JSON
{
	public interface IHashtableObject
	{
		Hashtable ToHashtable();
		void FromHashtable(Hashtable pHashtable);
	}
}
