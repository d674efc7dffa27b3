using System.Security.Cryptography;
using System.Text;
using ValteMex.Orion.Common.Helpers;

namespace ValteMex.NTM.Security
{
    /// <summary>
    /// Protects the map passwords that jobs hand to the scheduling service on the same machine
    /// (machine-scope data protection, Base64 text).
    /// </summary>
    public class NTMCryptoHelper
    {
        private readonly DataProtectionHelper dataProtection = new DataProtectionHelper();

        public string Encrypt(string plainText)
        {
            return dataProtection.Encrypt(plainText, DataProtectionScope.LocalMachine);
        }

        public string Decrypt(string encryptedText)
        {
            return dataProtection.Decrypt(encryptedText, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// The UTF-8 bytes of an encrypted text; no bytes give an empty password.
        /// </summary>
        public string DecryptBytes(byte[] encryptedText)
        {
            return encryptedText == null || encryptedText.Length == 0 ? string.Empty : Decrypt(Encoding.UTF8.GetString(encryptedText));
        }
    }
}
