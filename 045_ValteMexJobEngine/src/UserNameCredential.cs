/*
 * Holds a user name and password in memory as AES ciphertext, under a key and IV that each
 * instance generates on first use and never serializes. The UserName and Password properties are
 * the data members. Serialization reads their decrypted text, and deserialization re-encrypts it
 * through the setters. The three-argument constructor first RSA-encrypts each value and stores the
 * Base64 result, so the properties then return that Base64 text. Equality and hashing compare
 * decrypted text plus the security type.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace ValteMex.JobEngine
{
    /// <summary>
    /// User name credentials.
    /// </summary>
    [DataContract(Name = "UserNameCredential", Namespace = "http://schemas.valtemex.com/2007/10/jobengine")]
    public sealed class UserNameCredential
    {
        /// <summary>
        /// AES ciphertext of the user name, where an empty array stands for the empty string.
        /// </summary>
        private byte[] userName;

        private byte[] password;

        [DataMember(Name = "SecuityType", Order = 1)]
        private SecurityType securityType;

        /// <summary>
        /// Null until the first non-empty value is encrypted. InitializeCrypto then stores the
        /// generated pair and reuses it for every later value in this instance.
        /// </summary>
        private byte[] key;
        private byte[] iv;

        /// <summary>
        /// The ciphertext arrays are copied, but key and iv are shared references, so the copy
        /// decrypts with the same key. The copy and its arrays must be non-null.
        /// </summary>
        public UserNameCredential(UserNameCredential copy)
        {
            userName = new byte[copy.userName.Length];
            copy.userName.CopyTo(userName, 0);
            password = new byte[copy.password.Length];
            copy.password.CopyTo(password, 0);
            key = copy.key;
            iv = copy.iv;
            securityType = copy.SecurityType;
        }

        public UserNameCredential()
            : this(string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Null becomes the empty string, which Encrypt maps to an empty array without generating a
        /// key.
        /// </summary>
        public UserNameCredential(string userName, string password)
        {
            if (userName == null)
            {
                userName = string.Empty;
            }

            if (password == null)
            {
                password = string.Empty;
            }

            this.securityType = SecurityType.PlainText;
            this.userName = Encrypt(userName);
            this.password = Encrypt(password);
        }

        /// <summary>
        /// The public key is RSA key XML. Each value becomes UTF-16 bytes, is RSA-encrypted with
        /// PKCS#1 v1.5 padding (false selects no OAEP), is Base64-encoded, and is then
        /// AES-encrypted. The plaintext can be at most the key size in bytes minus 11, so a
        /// 2048-bit key fits 245 bytes, or 122 characters.
        /// </summary>
        public UserNameCredential(string userName, string password, string publicKey)
        {
            RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(publicKey);

            UnicodeEncoding Encoding = new UnicodeEncoding();
            this.securityType = SecurityType.RSAEncrypted;
            this.userName = Encrypt(Convert.ToBase64String(rsa.Encrypt(Encoding.GetBytes(userName), false)));
            this.password = Encrypt(Convert.ToBase64String(rsa.Encrypt(Encoding.GetBytes(password), false)));
        }

        /// <summary>
        /// The serializer reads this getter, so the written value is decrypted text.
        /// </summary>
        [DataMember(Name = "UserName", Order = 1)]
        public string UserName
        {
            get
            {
                return Decrypt(this.userName);
            }

            set
            {
                this.userName = Encrypt(value);
            }
        }

        [DataMember(Name = "Password", Order = 1)]
        public string Password
        {
            get
            {
                return Decrypt(this.password);
            }

            set
            {
                this.password = Encrypt(value);
            }
        }

        /// <summary>
        /// Only a label: changing it neither re-encrypts nor decodes the stored values.
        /// </summary>
        public SecurityType SecurityType
        {
            get
            {
                return this.securityType;
            }

            set
            {
                this.securityType = value;
            }
        }
        
        /// <summary>
        /// Null or empty text returns an empty array. Otherwise the UTF-8 bytes pass through
        /// AES-CBC with PKCS7 padding, and FlushFinalBlock emits the padded last block before
        /// ToArray. Output is whole 16-byte blocks, so 5 bytes become 16 and 16 bytes become 32.
        /// </summary>
        private byte[] Encrypt(string plaintext)
        {
            if (string.IsNullOrEmpty(plaintext))
            {
                return new byte[0];
            }

            using (var algorithm = InitializeCrypto())
            {
                using (var ms = new MemoryStream())
                {
                    using (var cryptoTransform = algorithm.CreateEncryptor())
                    {
                        using (var cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                        {
                            var buffer = Encoding.UTF8.GetBytes(plaintext);
                            cs.Write(buffer, 0, buffer.Length);
                            cs.FlushFinalBlock();
                            buffer = ms.ToArray();
                            return buffer;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null throws and an empty array returns the empty string, mirroring Encrypt. Otherwise
        /// FlushFinalBlock strips the padding before the UTF-8 text is read.
        /// </summary>
        private string Decrypt(byte[] ciphertext)
        {
            if (ciphertext == null)
            {
                throw new ArgumentNullException("ciphertext");
            }
            if (ciphertext.Length == 0)
            {
                return string.Empty;
            }

            using (var algorithm = InitializeCrypto())
            {
                using (var ms = new MemoryStream())
                {
                    using (var cryptoTransform = algorithm.CreateDecryptor())
                    {
                        using (var cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
                        {
                            cs.Write(ciphertext, 0, ciphertext.Length);
                            cs.FlushFinalBlock();
                            var buffer = ms.ToArray();
                            return Encoding.UTF8.GetString(buffer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first call stores the provider's generated key and IV; later calls load that pair,
        /// which lets Decrypt invert Encrypt. The caller disposes the returned algorithm.
        /// </summary>
        private SymmetricAlgorithm InitializeCrypto()
        {
            var algorithm = new AesCryptoServiceProvider();
            algorithm.KeySize = 256;
            algorithm.BlockSize = 128;
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            if (this.key == null)
            {
                this.key = algorithm.Key;
                this.iv = algorithm.IV;
            }
            else
            {
                algorithm.Key = this.key;
                algorithm.IV = this.iv;
            }

            return algorithm;
        }

        /// <summary>
        /// Determines whether the given object is equal to the current UserNameCredentials.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current System.Object.</param>
        /// <returns>
        /// <c>true</c> if the specified object  is equal to the current object; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // If parameter is null or not a UserNameCredential, return false.
            if (obj == null || !(obj is UserNameCredential))
            {
                return false;
            }
            else
            {
                UserNameCredential userNameCred = obj as UserNameCredential;
                // Compares decrypted text, so instances with different keys but the same values
                // are equal.
                return this.UserName == userNameCred.UserName && 
                    this.Password == userNameCred.Password && 
                    this.securityType == userNameCred.securityType;
            }
        }

        /// <summary>
        /// Implements the == (equality) operator.
        /// </summary>
        /// <param name="lhs">The first UserNameCredential to compare.</param>
        /// <param name="rhs">The second UserNameCredential to compare.</param>
        /// <returns>
        /// <c>True</c> if equal; otherwise <c>false</c>.
        /// </returns>
        public static bool operator ==(UserNameCredential lhs, UserNameCredential rhs)
        {
            if (object.ReferenceEquals(rhs, lhs))
            {
                return true;
            }

            // Casting to object compares references and keeps this operator from calling itself.
            if (rhs == (object)null || lhs == (object)null)
            {
                return false;
            }

            return lhs.UserName == rhs.UserName && 
                lhs.Password == rhs.Password && 
                lhs.securityType == rhs.securityType;
        }

        /// <summary>
        /// Implements the != (not equal) operator.
        /// </summary>
        /// <param name="lhs">The first UserNameCredential to compare.</param>
        /// <param name="rhs">The second UserNameCredential to compare.</param>
        /// <returns>
        /// <c>True</c> if not equal; otherwise <c>false</c>.
        /// </returns>
        public static bool operator !=(UserNameCredential lhs, UserNameCredential rhs)
        {
            return !(lhs == rhs);
        }

        public override int GetHashCode()
        {
            // Hashes the decrypted values, matching Equals, so equal instances get equal hash codes.
            return this.UserName.GetHashCode() ^ 
                this.Password.GetHashCode() ^ 
                this.securityType.GetHashCode();
        }
    }
}
