/*
 * Abstract base for credentials. Subclasses supply a type string and an XML form, and call the
 * protected Encrypt and Decrypt to turn UTF-8 text into AES-CBC ciphertext and back. Both methods
 * go through InitializeCrypto, which lazily creates one provider per instance, so both use that
 * provider's key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using System.Text;

namespace ValteMex.JobEngine.Security
{
    [DataContract(Name = "CredentialBase", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public abstract class CredentialBase
    {
        private AesCryptoServiceProvider cryptoProvider;
        public abstract string CredentialType { get; }
        public abstract string ToXmlString();

        protected byte[] Encrypt(string plaintext)
        {
            // Null or empty input gives an empty array, which Decrypt maps back to an empty
            // string, so null comes back as "" after a round trip.
            if (string.IsNullOrEmpty(plaintext))
            {
                return new byte[0];
            }

            SymmetricAlgorithm crypto = InitializeCrypto();
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(
                    ms, crypto.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plaintext);
                    cs.Write(data, 0, data.Length);
                    // Writes the final PKCS7-padded block. With 128-bit blocks, a 5-byte text
                    // yields 16 bytes and a 16-byte text yields 32.
                    cs.FlushFinalBlock();
                    data = ms.ToArray();
                    cs.Close();
                    return data;
                }
            }
        }

        protected string Decrypt(byte[] ciphertext)
        {
            if (ciphertext == null) { throw new ArgumentNullException("ciphertext"); }
            // Unlike Encrypt, this method rejects null, while an empty array mirrors Encrypt's
            // empty result.
            if (ciphertext.Length == 0) { return string.Empty; }

            SymmetricAlgorithm crypto = InitializeCrypto();
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(
                    ms, crypto.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(ciphertext, 0, ciphertext.Length);
                    // Strips the padding; input with bad padding or a partial block throws a
                    // CryptographicException.
                    cs.FlushFinalBlock();
                    byte[] data = ms.ToArray();
                    return Encoding.UTF8.GetString(data);
                }
            }
        }

        private SymmetricAlgorithm InitializeCrypto()
        {
            if (cryptoProvider == null)
            {
                cryptoProvider = new AesCryptoServiceProvider();
                cryptoProvider.KeySize = 256;
                cryptoProvider.BlockSize = 128;
                cryptoProvider.Mode = CipherMode.CBC;
                cryptoProvider.Padding = PaddingMode.PKCS7;
            }

            return cryptoProvider;
        }
    }
}
