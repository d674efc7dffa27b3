/*
 * Defines encrypting strings or secure strings and decrypting to a plain string or a SecureString.
 */
using System.Security;

namespace ValteMex.Orion.Security
{
    public  interface ICryptoHelper
    {
        string Encrypt(string plainText);

        string Encrypt(SecureString secret);
        
        string Decrypt(string encryptedText);

        SecureString DecryptSecure(string encryptedText);
    }
}
