/*
 * Encrypt turns a string into Base64 AES ciphertext plus the Base64 IV that produced it. It builds
 * a new Aes object per call, sizes the shared key string through ConvertToKeyBytes, then encrypts
 * the UTF-8 bytes in one TransformFinalBlock. Decrypting needs both the IV and the Text from the
 * same result.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace IxtaNia.Api
{
    /// <summary>
    /// Encrypts text with AES. The key comes from the IXTANIA_SEC_KEY environment variable, else
    /// the built-in key below, and a fresh IV is made on every call.
    /// </summary>
    public static class CryptographyHelper
    {
        /// <summary>
        /// Read once during static initialization, so a later change to the environment variable
        /// has no effect while the process runs.
        /// </summary>
        private static string SecKey = Environment.GetEnvironmentVariable("IXTANIA_SEC_KEY") ?? "CHANGE_ME_SECRET_KEY";

        public struct EncryptionResult
        {
            public string IV;
            public string Text;
        }

        public static EncryptionResult Encrypt(string input)
        {
            // Null input returns a result whose Text and IV are both null, without creating any
            // AES object.
            if (input == null) return new EncryptionResult() { Text = input };
            using (Aes aes = Aes.Create())
            {
                aes.GenerateIV();
                aes.Key = ConvertToKeyBytes(aes, SecKey);
                var inputBytes = Encoding.UTF8.GetBytes(input);
                var cryptoText = aes.CreateEncryptor().TransformFinalBlock(inputBytes, 0, inputBytes.Length);
                var ivText = Convert.ToBase64String(aes.IV);
                var cryptoTextString = Convert.ToBase64String(cryptoText);
                return new EncryptionResult()
                {
                    IV = ivText,
                    Text = cryptoTextString
                };
            }
        }

        /// <summary>
        /// GenerateKey runs only to learn the key length. The UTF-8 password bytes are then
        /// zero-padded or cut to that length: for a 32-byte key, a 20-byte password fills the first
        /// 20 bytes and leaves 12 zeros, while a 40-byte password keeps its first 32.
        /// </summary>
        private static byte[] ConvertToKeyBytes(SymmetricAlgorithm algorithm, string password)
        {
            algorithm.GenerateKey();
            byte[] bKey = Encoding.UTF8.GetBytes(password);
            int keySize = algorithm.Key.Length;
            if (bKey.Length != keySize)
            {
                byte[] newKeyArray = new byte[keySize];
                Array.Copy(bKey, newKeyArray, Math.Min(bKey.Length, newKeyArray.Length));
                bKey = newKeyArray;
            }
            return bKey;
        }
    }
}
