using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    /// <summary>
    /// Performs cryptographic operations for types of keys which are just arrays of bytes with no type or encoding semantic.
    /// </summary>
    internal interface IKeyCryptoHandler
    {
        /// <summary>
        /// The IV is generated during encryption and must be stored for decryption.
        /// </summary>
        byte[] EncryptWithKey(byte[] data, byte[] key, out byte[] iv);
        byte[] DecryptWithKey(byte[] encrypted, byte[] key, byte[] iv);
        byte[] EncryptWithCertificate(byte[] data, X509Certificate2 certificate);
        byte[] DecryptWithCertificate(byte[] encrypted, X509Certificate2 certificate);
        /// <summary>
        /// Salt, iteration count and IV are output so the record can store them.
        /// </summary>
        byte[] EncryptWithPassword(byte[] data, string password, out int iterationCount, out byte[] salt, out byte[] iv);
        byte[] DecryptWithPassword(byte[] encrypted, string password, int iterationCount, byte[] salt, byte[] iv);

        byte[] GenerateKey();
    }
}
