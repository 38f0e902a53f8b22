/*
 * Encrypts strings to Base64 text and back with DES, using one fixed key that also serves as the
 * IV. DesEncrypt writes the text through a StreamWriter into a CryptoStream over a MemoryStream.
 * DesDecrypt runs the same chain in reverse, so the output of one is the input of the other.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VALVINEX.Common.Configuration.Helpers
{
    /// <summary>
    /// Class for encrypting or decrypting string.
    /// </summary>
    public class CryptoHelper
    {
        /// <summary>
        /// Encryption key;
        /// </summary>
        private static readonly byte[] GenKey = Encoding.ASCII.GetBytes("CHANGEME");

        /// <summary>
        /// Encrypts string.
        /// </summary>
        /// <param name="originalString">Original string to encrypt.</param>
        /// <returns>Encrypted/crypted string.</returns>
        public static string DesEncrypt(string originalString)
        {
            // Empty input is rejected as well as null, and both are reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(originalString))
            {
                throw new ArgumentNullException(nameof(originalString), "The string which needs to be encrypted can not be null.");
            }

            var cryptoProvider = new DESCryptoServiceProvider();
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateEncryptor(GenKey, GenKey), CryptoStreamMode.Write);
            var writer = new StreamWriter(cryptoStream);
            writer.Write(originalString);
            // This first Flush pushes buffered characters into the CryptoStream before
            // FlushFinalBlock pads and writes the last block; reversing the order would drop the
            // trailing text.
            writer.Flush();
            cryptoStream.FlushFinalBlock();
            writer.Flush();
            // GetBuffer can be longer than the data written, so only Length bytes are encoded.
            return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
        }


        /// <summary>
        /// Decrypts string.
        /// </summary>
        /// <param name="cryptedString">Encrypted/crypted string.</param>
        /// <returns>Decrypted string.</returns>
        public static string DesDecrypt(string cryptedString)
        {
            try
            {
                var cryptoProvider = new DESCryptoServiceProvider();
                var memoryStream = new MemoryStream(Convert.FromBase64String(cryptedString));
                var cryptoStream = new CryptoStream(memoryStream, cryptoProvider.CreateDecryptor(GenKey, GenKey), CryptoStreamMode.Read);
                var reader = new StreamReader(cryptoStream);

                return reader.ReadToEnd();
            }
            catch
            {
                // Any failure returns an empty string instead of throwing, including null or
                // non-Base64 input, a wrong key or bad padding.
                return string.Empty;
            }
        }
    }
}
