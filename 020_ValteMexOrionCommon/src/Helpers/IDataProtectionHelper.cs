using System.Security.Cryptography;

namespace ValteMex.Orion.Common.Helpers
{
    /// <summary>
    /// Encrypts and decrypts text with the Windows data protection API (DPAPI) in the given scope.
    /// </summary>
    public interface IDataProtectionHelper
    {
        string Encrypt(string plainText, DataProtectionScope scope);

        string Decrypt(string encryptedText, DataProtectionScope scope);
    }
}
