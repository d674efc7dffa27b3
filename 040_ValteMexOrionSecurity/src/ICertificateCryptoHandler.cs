/*
 * Defines RSA encryption of plain or secure strings and decryption back to text.
 */
using System.Security;

namespace ValteMex.Orion.Security
{
    public interface ICertificateCryptoHandler
    {
        string EncryptRsa(string plainText);

        string EncryptRsa(SecureString secret);

        string DecryptRsa(string encryptedText);
    }
}
