using System;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.Orion.Common.Helpers
{
    /// <summary>
    /// The protected bytes of the UTF-8 text, written as Base64.
    /// </summary>
    public class DataProtectionHelper : IDataProtectionHelper
    {
        public string Encrypt(string plainText, DataProtectionScope scope)
        {
            var protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), null, scope);
            return Convert.ToBase64String(protectedBytes);
        }

        public string Decrypt(string encryptedText, DataProtectionScope scope)
        {
            var plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), null, scope);
            return Encoding.UTF8.GetString(plainBytes);
        }
    }
}
