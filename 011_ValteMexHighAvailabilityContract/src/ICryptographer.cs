/*
 * Turns a SecureString into encrypted text and restores it from that text.
 */
using System.Security;

namespace ValteMex.HighAvailability.Contract
{
    public interface ICryptographer
    {
        string Encrypt(SecureString plainText);

        SecureString Decrypt(string encryptedText);
    }
}
