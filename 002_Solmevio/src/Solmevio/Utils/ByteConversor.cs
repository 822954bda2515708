/*
 * Converts between strings and UTF-8 bytes, optionally passing the bytes through Rijndael
 * encryption with a key held in a static field. ByteToString decrypts before decoding, and
 * StringToByte encodes before encrypting, so each undoes the other when both use the same key.
 * Encrypt and Decrypt build a fresh cipher for every call with ECB mode and PKCS7 padding, and
 * they share no state beyond their arguments. In the encrypted paths, failures are written to the
 * console and turned into a null result.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Solmevio.Utils
{
    public class ByteConversor
    {
        /// <summary>
        /// Both conversion methods use this as the password, so changing it makes previously
        /// encrypted data undecryptable; its UTF-8 length must be a valid Rijndael key size.
        /// </summary>
        public static string m_sTempKey = "12345678123456781234567812345678";
        private static string m_sTempIV = "1234567812345678";

        /// <summary>
        /// Aceita um vetor de bytes e converte para string, é possivel tambem descriptografar o arquivo
        /// </summary>
        /// <param name="dBytes">arquivo a converter em string</param>
        /// <param name="bEncriptFile">Se o binario do arquivo esta criptografado</param>
        /// <returns>o conteudo do arquivo em uma string</returns>
        public static string ByteToString(byte[] dBytes, bool bEncriptFile = false)
        {
            string sStr;
            if (!bEncriptFile)
            {
                sStr = Encoding.UTF8.GetString(dBytes, 0, dBytes.Length);
            }
            else
            {
                try
                {
                    // Decrypts first, then reuses the plain branch for UTF-8 decoding; a wrong
                    // key, corrupt padding or null input throws and is caught below, giving null.
                    sStr = ByteToString(Decrypt(dBytes, m_sTempKey), false);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: {0}", e.Message);
                    return null;
                }
            }
            return sStr;
        }

        /// <summary>
        /// Aceita uma string e converte em um vetor de bytes, tem a possibilidade de criptografar
        /// </summary>
        /// <param name="sStr">string a ser convertida em vetor de bytes</param>
        /// <param name="bEncriptFile">Se utilizará criptografia ou não</param>
        /// <returns>vetor de bytes</returns>
        public static byte[] StringToByte(string sStr, bool bEncriptFile = false)
        {
            byte[] dBytes = null;

            // A null string leaves dBytes null, which is returned as is when unencrypted; when
            // encrypted, Encrypt throws on it and null comes back.
            if (sStr != null)
            {
                dBytes = Encoding.UTF8.GetBytes(sStr);
            }

            if (bEncriptFile)
            {
                try
                {
                    dBytes = Encrypt(dBytes, m_sTempKey);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error: {0}", e.Message);
                    return null;
                }

            }
            return dBytes;
        }

        public static byte[] Encrypt(byte[] byteData, string password)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            // The key is the password's UTF-8 bytes, which must number 16, 24 or 32, or this
            // setter throws.
            rijndael.Key = Encoding.UTF8.GetBytes(password);
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;
           
            ICryptoTransform transform = rijndael.CreateEncryptor();
            
            byte[] bytes;
            // PKCS7 always pads up to the next multiple of 16 bytes, so 20 bytes become 32 and
            // exactly 16 bytes also become 32.
            bytes = transform.TransformFinalBlock(byteData,0,byteData.Length);

            return bytes;
        }


        public static  byte[] Decrypt(byte[] byteData, string password)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.Key = Encoding.UTF8.GetBytes(password);
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform transform = rijndael.CreateDecryptor();

            byte[] bytes;
            // Input must be a whole number of 16-byte blocks ending in valid PKCS7 padding,
            // otherwise a CryptographicException is thrown.
            bytes = transform.TransformFinalBlock(byteData, 0, byteData.Length);

            return bytes;
        }
    }//class
}//namespace
