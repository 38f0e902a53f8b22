/*
 * Decrypts AES data with a 256-bit key and a 128-bit IV, passed either separately or packed
 * together in one 48-byte array, and returns the plaintext read as text. RijndaelManaged keeps its
 * defaults, which here means 128-bit blocks, CBC mode and PKCS7 padding. The packed overload
 * splits the array and then hands off to the three-argument overload, which repeats every argument
 * check before decrypting.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public static class RijndaelDecryptionHelper
    {
        private const int keySize = 256;

        private const int keyLength = keySize / 8;

        private const int IVLength = 128 / 8;

        /// <summary>
        /// Splits keyArray into key and IV, then delegates. The length checks that follow compare
        /// against the same sizes CreateKeysFromArray has already allocated.
        /// </summary>
        public static string DecryptData(byte[] dataToEncrypt, byte[] keyArray)
        {
            if (dataToEncrypt == null)
            {
                throw new ArgumentNullException(nameof(dataToEncrypt));
            }

            if (keyArray == null)
            {
                throw new ArgumentNullException(nameof(keyArray));
            }

            CreateKeysFromArray(keyArray, out var key, out var iv);

            if (key.Length != keyLength)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (iv.Length != IVLength)
            {
                throw new ArgumentOutOfRangeException();
            }

            return DecryptData(dataToEncrypt, key, iv);
        }

        /// <summary>
        /// keyArray must be exactly 32 + 16 = 48 bytes: bytes 0 to 31 become the key and bytes 32
        /// to 47 become the IV. Any other length throws ArgumentException.
        /// </summary>
        private static void CreateKeysFromArray(byte[] keyArray, out byte[] key, out byte[] iv)
        {
            if (keyArray == null)
            {
                throw new ArgumentNullException(nameof(keyArray));
            }

            //key length + iv length
            const int keysLength = keySize / 8 + 128 / 8;
            if (keyArray.Length != keysLength)
            {
                throw new ArgumentException(nameof(keyArray));
            }

            key = new byte[keyLength];
            iv = new byte[IVLength];

            Array.Copy(keyArray, key, keyLength);
            Array.Copy(keyArray, keyLength, iv, 0, IVLength);
        }

        public static string DecryptData(byte[] dataToEncrypt, byte[] key, byte[] iv)
        {
            if (dataToEncrypt == null)
            {
                throw new ArgumentNullException(nameof(dataToEncrypt));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (iv == null)
            {
                throw new ArgumentNullException(nameof(iv));
            }

            if (key.Length != keyLength)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (iv.Length != IVLength)
            {
                throw new ArgumentOutOfRangeException();
            }

            // A wrong key, IV or padding typically surfaces as a CryptographicException while
            // ReadToEnd pulls the final block, not when the decryptor is created.
            string decrypted = null;
            using (var r = new RijndaelManaged())
            {
                //Settings
                r.Key = key;
                r.IV = iv;

                //Decryptor
                var decryptor = r.CreateDecryptor(r.Key, r.IV);

                //Encrypted string to byte array
                using (var msDecrypt = new MemoryStream(dataToEncrypt))
                {
                    using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        // StreamReader decodes the bytes as UTF-8 unless a byte order mark names
                        // another encoding.
                        using (var srDecrypt = new StreamReader(csDecrypt))
                        {
                            //Decrypted bytes to string
                            decrypted = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return decrypted;
        }
    }
}
