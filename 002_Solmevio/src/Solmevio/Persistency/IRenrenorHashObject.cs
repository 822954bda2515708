/*
 * The same Hashtable round-trip as IHashtableObject, declared in the persistency namespace.
 */
using System.Collections;
namespace Solmevio.Persistency
{
	public interface IRenrenorHashObject
	{
		void FromHashtable(Hashtable pHash);
		Hashtable ToHashtable();
	}
}
