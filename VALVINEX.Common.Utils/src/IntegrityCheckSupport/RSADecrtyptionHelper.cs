/*
 * Verifies RSA signatures made over SHA-1 hashes, and performs raw RSA exponentiation with a
 * public exponent and modulus. It converts between big-endian key bytes and the little-endian
 * two's-complement form that BigInteger reads and writes.
 */
using System;
using System.Numerics;
using System.Security.Cryptography;

namespace VALVINEX.Common.Utils.IntegrityCheckSupport
{
    public static class RSADecrtyptionHelper
    {
        /// <summary>
        /// bytes: 128 bytes key.
        /// </summary>
        private const int dLegth = 128;

        /// <summary>
        /// 3.
        /// </summary>
        private const int eLength = 3;

        /// <summary>
        /// 128 bytes public key.
        /// </summary>
        private const int modulusLength = 128;

        /// <summary>
        /// Imports the given parameters and throws InvalidOperationException for any set carrying
        /// private components, so only a public key can verify. VerifyData hashes the data with
        /// SHA-1 and checks the PKCS#1 v1.5 signature, returning false on a mismatch.
        /// </summary>
        public static bool CheckSignature(byte[] dataToCheck, byte[] signature, RSAParameters privateKey)
        {
            using (var rsaServiceProvider = new RSACryptoServiceProvider())
            {
                rsaServiceProvider.ImportParameters(privateKey);

                if (!rsaServiceProvider.PublicOnly)
                {
                    throw new InvalidOperationException();
                }

                var oSha1 = new SHA1CryptoServiceProvider();

                return rsaServiceProvider.VerifyData(dataToCheck, oSha1, signature);
            }
        }

        /// <summary>
        /// Decrypt data using the public key.
        /// </summary>
        /// <param name="e">Exponent.</param>
        /// <param name="modulus">Modulus.</param>
        public static byte[] DecryptWithPublicKey(byte[] dataToDecrypt, byte[] e, byte[] modulus)
        {
            if (dataToDecrypt == null)
            {
                throw new ArgumentNullException(nameof(dataToDecrypt));
            }

            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (modulus == null)
            {
                throw new ArgumentNullException(nameof(modulus));
            }

            // The exponent must be exactly 3 bytes and the modulus exactly 128 bytes; any other
            // length throws ArgumentException without a message.
            if (e.Length != eLength)
            {
                throw new ArgumentException();
            }

            if (modulus.Length != modulusLength)
            {
                throw new ArgumentException();
            }

            // The input is read in little-endian order as given, unlike e and modulus, which
            // GetBig reverses from big-endian first.
            var dBig = new BigInteger(dataToDecrypt);
            var eBig = GetBig(e);
            var mBig = GetBig(modulus);

            var bytesBig = BigInteger.ModPow(dBig, eBig, mBig);

            // ToByteArray is little-endian, so its last byte is the most significant. That byte is
            // dropped, RemovePadding drops the next four, and the reversal restores big-endian
            // order. Example: a 129-byte result ending in a 0x00 sign byte becomes 128 bytes, then
            // 124. A result shorter than five bytes makes RemovePadding allocate a negative
            // length, which throws.
            var bytes = bytesBig.ToByteArray();

            var newBytes = new byte[bytes.Length - 1];
            Array.Copy(bytes, newBytes, newBytes.Length);
            newBytes = RemovePadding(newBytes);
            Array.Reverse(newBytes);

            return newBytes;
        }

        /// <summary>
        /// Reverses a copy of big-endian bytes to little-endian and appends a zero byte, so a set
        /// top bit cannot make the value negative. For example, a modulus starting with 0x80 would
        /// otherwise be read as negative.
        /// </summary>
        private static BigInteger GetBig(byte[] data)
        {
            var bytes = (byte[])data.Clone();
            Array.Reverse(bytes);
            var bytes2 = new byte[bytes.Length + 1];
            Array.Copy(bytes, bytes2, bytes.Length);

            return new BigInteger(bytes2);
        }

        /// <summary>
        /// Remove last 4 bytes.
        /// </summary>
        private static byte[] RemovePadding(byte[] data)
        {
            var result = new byte[data.Length - 4];
            Array.Copy(data, result, result.Length);
            return result;
        }
    }
}
