/*
 * String encryption and MD5 hashing, each offered with an explicit password and without one.
 * SetPassword supplies a password separately. TryDecrypt signals failure through its bool result
 * instead of a return string.
 */
namespace Solmevio.Crypto
{
	public interface IEncryption
	{
		void SetPassword(string sPassword);
		string Encrypt(string plainText, string password);
		string Encrypt(string plainText);
		bool TryDecrypt(string cipherText, string password, out string plainText);
		bool TryDecrypt(string cipherText, out string plainText);
		string ToMD5(string sText);
		string ToMD5(string sText, string password);
	}
}
