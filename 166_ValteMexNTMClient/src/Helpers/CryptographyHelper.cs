using System;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.NTM.Client.Helpers
{
    /// <summary>
    /// The scheduling service's public key for the credentials sent with a job, and the
    /// protection of passwords kept in the user's settings.
    /// </summary>
    public static class CryptographyHelper
    {
        private static readonly byte[] Entropy = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>The RSA key from the XML public key the scheduling service hands out.</summary>
        public static RSA GetRSA(string publicKeyXml)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publicKeyXml);
            return rsa;
        }

        /// <summary>Protects the text for the current user; the result is Base64.</summary>
        public static string EncryptData(string data)
        {
            var bytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(data ?? string.Empty), Entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>Reverses EncryptData; an empty value stays empty.</summary>
        public static string DecryptData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            var bytes = ProtectedData.Unprotect(Convert.FromBase64String(data), Entropy, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
