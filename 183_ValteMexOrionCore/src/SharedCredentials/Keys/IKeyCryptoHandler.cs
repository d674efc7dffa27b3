using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal interface IKeyCryptoHandler
    {
        /// <summary>
        /// Encrypt the given <paramref name="data"/>. Gets the IV of the result, so that the original data can be decrypted with it.
        /// </summary>
        byte[] EncryptWithKey(byte[] data, byte[] key, out byte[] iv);
        
        /// <summary>
        /// Decrypt the <paramref name="encrypted"/> data. The decrypted data should match the original. Requires the <paramref name="iv"/> to be the one used in the <see cref="EncryptWithKey"/>
        /// call. 
        /// </summary>
        byte[] DecryptWithKey(byte[] encrypted, byte[] key, byte[] iv);
        
        
        /// <summary>
        /// Encrypt the given <paramref name="data"/> using the public key in the given <paramref name="certificate"/>.
        /// </summary>
        byte[] EncryptWithCertificate(byte[] data, X509Certificate2 certificate);
        
        /// <summary>
        /// Decrypt the given <paramref name="encrypted"/> data using the private key in the given <paramref name="certificate"/>. 
        /// The decrypted data should be the same as the original.
        /// </summary>
        byte[] DecryptWithCertificate(byte[] encrypted, X509Certificate2 certificate);
        
        /// <summary>
        /// Encrypt the given <paramref name="data"/> using a key derived from the given <paramref name="password"/>. Gets the <paramref name="salt"/>, <paramref name="iv"/>, and
        /// <paramref name="iterationCount"/> used to derive this key, so that the original data can be decrypted.
        /// </summary>
        byte[] EncryptWithPassword(byte[] data, string password, out int iterationCount, out byte[] salt, out byte[] iv);

        /// <summary>
        /// Decrypt the <paramref name="encrypted"/> data using the given <paramref name="password"/>, <paramref name="salt"/>
        /// <paramref name="iterationCount"/>, and <paramref name="iv"/>. These details must be the same as the ones used in the <see cref="EncryptWithPassword"/> call, or
        /// else the data cannot be decrypted.
        /// </summary>
        byte[] DecryptWithPassword(byte[] encrypted, string password, int iterationCount, byte[] salt, byte[] iv);

        /// <summary>
        /// Produces fresh raw key material. KeyManager stores the result directly as a new key.
        /// </summary>
        byte[] GenerateKey();
    }
}
