/*
 * Compresses and restores strings, and tests whether a string is already compressed.
 */
namespace Solmevio.Crypto
{
	public interface IStringCompressionUtility
	{
		bool IsCompressed(string sString);
		string Compress(string sString);
		string UnCompress(string sString);
	}
}
