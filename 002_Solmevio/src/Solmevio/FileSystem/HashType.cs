/*
 * Hash choice. MD5 is 0 and so the default value, while NONE is 2.
 */
namespace Solmevio.FileSystem
{
	public enum HashType
	{
		MD5,
		SHA_1,
		NONE
	}
}
