/*
 * Decrypts values protected in two layers. The outer layer is machine-scope DPAPI, with the key's
 * UTF-8 bytes as entropy. The inner layer is base64 text encrypted with TripleDES in ECB mode with
 * PKCS7 padding, using the same key as the cipher key. KeyGenerator derives that key from a seeded
 * exponential sequence, so the same mean and seed always produce the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector.SrmHelpers
{
    internal class SrmEncryptionHelper : ISrmEncryptionHelper
    {
        private static readonly int keyLengthInBits = 192;

        /// <summary>
        /// The DPAPI output is read as UTF-8 text, which must itself be base64 for the inner step.
        /// The intermediate buffer is zeroed in finally whether or not decryption succeeds.
        /// </summary>
        public string DecryptDpApi(string base64Ciphertext, string key)
        {
            byte[] buffer = null;
            try
            {
                buffer = ProtectedData.Unprotect(Convert.FromBase64String(base64Ciphertext), Encoding.UTF8.GetBytes(key), DataProtectionScope.LocalMachine);
                return Decrypt(Encoding.UTF8.GetString(buffer), key);
            }
            finally
            {
                if (buffer != null)
                {
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Builds 192 / 8 = 24 characters. Each draw is capped at 1, then mapped to 32 + 94x and
        /// truncated, so character codes stay within 32 to 126. Each character therefore encodes to
        /// one UTF-8 byte, giving a 24-byte cipher key. For example, a draw of 0.25 gives code 55.
        /// </summary>
        public string KeyGenerator(double mean, int security)
        {
            int length = keyLengthInBits / 8;
            IRand random = new RandExponential(mean, security);
            StringBuilder result = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                result.Append((char)(Math.Min(random.GetRandom(), 1) * 94 + 32));
            }
            return result.ToString();
        }

        private static string Decrypt(string stringToDecrypt, string key)
        {
            TripleDESCryptoServiceProvider cipher = CreateCipher(key);

            byte[] cipherText = Convert.FromBase64String(stringToDecrypt);
            byte[] plainText = cipher.CreateDecryptor().TransformFinalBlock(cipherText, 0, cipherText.Length);

            return Encoding.UTF8.GetString(plainText);
        }

        private static TripleDESCryptoServiceProvider CreateCipher(string key)
        {
            TripleDESCryptoServiceProvider result = new TripleDESCryptoServiceProvider();

            result.KeySize = keyLengthInBits;
            result.BlockSize = 64;
            result.Padding = PaddingMode.PKCS7;
            result.Mode = CipherMode.ECB;
            result.Key = Encoding.UTF8.GetBytes(key);

            return result;
        }
    }
}
