/*
 * Wraps the primitives used to protect key material. It provides AES with a caller-supplied key
 * and a fresh random IV, and RSA with OAEP padding, which encrypts with a certificate's public key
 * and decrypts with its private key. It also provides AES-256-CBC under a key derived from a
 * password with Rfc2898DeriveBytes (PBKDF2, HMAC-SHA1 by default). Each Encrypt method returns
 * what its Decrypt counterpart needs: the IV, or the iteration count, salt and IV. Callers must
 * store these alongside the ciphertext.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Orion.Core.SharedCredentials.Exceptions;

namespace ValteMex.Orion.Core.SharedCredentials.Keys
{
    internal class KeyCryptoHandler : IKeyCryptoHandler
    {
        /// <summary>
        /// Applied only on encryption; decryption uses the count passed in, so data written with a
        /// different count still decrypts.
        /// </summary>
        private const int PbkdfIterationCount = 100000;
        /// <summary>
        /// Key size in bits; divided by 8 it gives both the 32-byte derived key and the 32-byte
        /// salt requested on encryption.
        /// </summary>
        private const int AesKeySize = 256;

        public byte[] EncryptWithKey(byte[] data, byte[] key, out byte[] iv)
        {
            // Mode and padding stay at the provider defaults (CBC, PKCS7), which DecryptWithKey
            // also relies on, so the two stay compatible.
            var aesProvider = new AesCryptoServiceProvider
            {
                Key = key
            };
            // A new random IV on every call means equal data and key give different ciphertext;
            // the IV is returned through iv for decryption.
            aesProvider.GenerateIV();
            iv = aesProvider.IV;

            using (var encryptor = aesProvider.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }

        public byte[] DecryptWithKey(byte[] encrypted, byte[] key, byte[] iv)
        {
            var aesProvider = new AesCryptoServiceProvider();
            using (var decryptor = aesProvider.CreateDecryptor(key, iv))
            {
                return decryptor.TransformFinalBlock(encrypted, 0, encrypted.Length);
            }
        }

        public byte[] EncryptWithCertificate(byte[] data, X509Certificate2 certificate)
        {
            var pkcsProvider = (RSACryptoServiceProvider)certificate.PublicKey.Key;
            // The true argument selects OAEP padding, which caps the input size, e.g. 2048-bit RSA
            // takes at most 256 − 42 = 214 bytes, ample for a 32-byte AES key.
            return pkcsProvider.Encrypt(data, true);
        }

        public byte[] DecryptWithCertificate(byte[] encrypted, X509Certificate2 certificate)
        {
            var certKey = (RSACryptoServiceProvider)certificate.PrivateKey;
            // A certificate without an accessible private key yields null here, which is reported
            // as CredentialNotFoundException instead of a cast or null failure.
            if (certKey == null)
                throw new CredentialNotFoundException($"No private key for certificate {certificate}");

            return certKey.Decrypt(encrypted, true);
        }

        public byte[] EncryptWithPassword(byte[] data, string password, out int iterationCount, out byte[] salt, out byte[] iv)
        {
            // Passing a byte count instead of a salt makes the class generate a random 32-byte
            // salt, which is read back from Salt below.
            using (var pbeProvider = new Rfc2898DeriveBytes(password, AesKeySize / 8, PbkdfIterationCount))
            {
                var key = pbeProvider.GetBytes(AesKeySize / 8);
                using (var aesProvider = new AesCryptoServiceProvider { Mode = CipherMode.CBC, Key = key })
                {
                    aesProvider.GenerateIV();

                    iterationCount = PbkdfIterationCount;
                    salt = pbeProvider.Salt;
                    iv = aesProvider.IV;

                    using (var encryptor = aesProvider.CreateEncryptor())
                    {
                        return encryptor.TransformFinalBlock(data, 0, data.Length);
                    }
                }
            }
        }

        public byte[] DecryptWithPassword(byte[] encrypted, string password, int iterationCount, byte[] salt, byte[] iv)
        {
            byte[] key;
            using (var pbeProvider = new Rfc2898DeriveBytes(password, salt, iterationCount))
            {
                // Given the stored salt and iteration count, the same password reproduces the
                // identical 32-byte key used for encryption.
                key = pbeProvider.GetBytes(AesKeySize / 8);
            }
            using (var aesProvider = new AesCryptoServiceProvider { Mode = CipherMode.CBC })
            using (var cryptoTransform = aesProvider.CreateDecryptor(key, iv))
            {
                return cryptoTransform.TransformFinalBlock(encrypted, 0, encrypted.Length);
            }
        }

        public byte[] GenerateKey()
        {
            using (var aesProvider = new AesCryptoServiceProvider())
            {
                // Uses the provider's default key size of 256 bits, so the returned key is 32
                // bytes.
                aesProvider.GenerateKey();
                return aesProvider.Key;
            }
        }
    }
}
