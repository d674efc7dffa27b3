using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;
using Microsoft.Win32.SafeHandles;
using ValteMex.Logging;
using ValteMex.Orion.Security.KeyManagement;

namespace ValteMex.Orion.Security
{
    /// <summary>
    /// Provides encryption/decryption.
    /// </summary>
    public class CryptoHelper : ICryptoHelper
    {
        private static readonly Log log = new Log();
				
        private const string Prefix = "-enc-";

        internal const string OrionCertificateName = "ValteMex-Orion";

        private static Lazy<X509Certificate2> _orionCertificate2 =
            new Lazy<X509Certificate2>(GetCertificateFromSystem, LazyThreadSafetyMode.PublicationOnly);

        private readonly string certificateDistinguishedName;

        private const string MakecertExe = "makecert.exe";

        private readonly FileKeyManagerBase fileKeyManager;

        private const int BlockSize = 128;

        public CryptoHelper() : this(OrionCertificateName)
        {
        }

        public CryptoHelper(string certificateName)
            : this(certificateName, new FileKeyManager())
        {
        }

        internal CryptoHelper(string certificateName, FileKeyManagerBase fileKeyManager)
        {
            this.fileKeyManager = fileKeyManager;
            certificateDistinguishedName = "CN=" + certificateName;

            CryptoConfig.AddAlgorithm(
                typeof(AesCryptoServiceProvider),
                "http://www.w3.org/2001/04/xmlenc#aes256-cbc");
        }

        /// <summary>
        /// Encrypts text.
        /// </summary>
        /// <param name="plainText">Text to encrypt.</param>
        /// <returns>Encrypted text.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="plainText" /> is null.
        /// </exception>
        public string Encrypt(string plainText)
        {
            if (plainText == null) throw new ArgumentNullException();
            return EncryptAes(plainText);
        }

        /// <summary>
        /// Encrypts text
        /// </summary>
        /// <param name="secret">Text to encrypt. Use <see cref="CreateSecureString" /> to create the secure string.</param>
        /// <returns>Encrypted text.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="secret" /> is null.</exception>
        public string Encrypt(SecureString secret)
        {
            return Encrypt(CreateString(secret));
        }

        /// <summary>
        /// Decrypts text.
        /// </summary>
        /// <param name="encryptedText">Text to decrypt.</param>
        /// <returns>Decrypted text.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="encryptedText" /> is null.
        /// </exception>
        /// <exception cref="System.Security.Cryptography.CryptographicException"><paramref name="encryptedText" /> is not valid</exception>
        /// <exception cref="System.ApplicationException">technical error</exception>
        public string Decrypt(string encryptedText)
        {
            if (encryptedText == null) throw new ArgumentNullException();
            if (encryptedText.StartsWith("-")) return DecryptAes(encryptedText);
            return encryptedText.StartsWith("<") ? DecryptXml(encryptedText) : DecryptShort(encryptedText);
        }

        /// <summary>
        /// Gets the name of the orion certificate.
        /// </summary>
        /// <returns></returns>
        public static string GetOrionCertificateName() => OrionCertificateName;

        /// <summary>
        /// Decrypts text.
        /// </summary>
        /// <param name="encryptedText">Text to decrypt.</param>
        /// <returns>Decrypted text.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="encryptedText" /> is null.
        /// </exception>
        /// <exception cref="System.Security.Cryptography.CryptographicException"><paramref name="encryptedText" /> is not valid</exception>
        /// <exception cref="System.ApplicationException">technical error</exception>
        public SecureString DecryptSecure(string encryptedText)
        {
            return CreateSecureString(Decrypt(encryptedText));
        }

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <value>Certificate.</value>
        /// <exception cref="ValteMex.Orion.Security.CertificateNotFoundException">certificate isn't found</exception>
        public static X509Certificate2 GetCertificate() =>
            _orionCertificate2.Value;

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <param name="openFlags">Open flags.</param>
        /// <value>Certificate.</value>
        /// <exception cref="ValteMex.Orion.Security.CertificateNotFoundException">certificate isn't found</exception>
        public static X509Certificate2 GetCertificate(OpenFlags openFlags) =>
            openFlags == OpenFlags.OpenExistingOnly
            || openFlags == OpenFlags.ReadOnly
            || openFlags == (OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly)
                ? _orionCertificate2.Value
                : GetCertificate($"CN={OrionCertificateName}", openFlags);

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <param name="CN">Subject distingueshed name (CN=x)</param>
        /// <value>Certificate.</value>
        /// <exception cref="ValteMex.Orion.Security.CertificateNotFoundException">certificate isn't found</exception>
        public static X509Certificate2 GetCertificate(string CN) =>
            CN.Equals($"CN={OrionCertificateName}")
                ? _orionCertificate2.Value
                : GetCertificate(CN, OpenFlags.OpenExistingOnly);

        /// <summary>
        /// Gets the certificate.
        /// </summary>
        /// <param name="CN">Subject distingueshed name (CN=x)</param>
        /// <param name="openFlags">Open flags.</param>
        /// <value>Certificate.</value>
        /// <exception cref="ValteMex.Orion.Security.CertificateNotFoundException">certificate isn't found</exception>
        public static X509Certificate2 GetCertificate(string CN, OpenFlags openFlags)
        {
            if (CN.Equals($"CN={OrionCertificateName}")
                && (openFlags == OpenFlags.OpenExistingOnly
                    || openFlags == OpenFlags.ReadOnly
                    || openFlags == (OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly)))
                return _orionCertificate2.Value;
            return GetCertificateFromSystem(CN, openFlags); // Using LocalMachine + required flags
        }

        /// <summary>
        /// Obtains Orion certificate from system.
        /// </summary>
        /// <returns></returns>
        private static X509Certificate2 GetCertificateFromSystem() =>
            GetCertificateFromSystem($"CN={OrionCertificateName}", OpenFlags.OpenExistingOnly);

        /// <summary>
        /// Obtains certificate from system.
        /// </summary>
        /// <param name="CN">Subject distinguished name.</param>
        /// <param name="openFlags">Open flags.</param>
        /// <returns></returns>
        /// <exception cref="CertificateNotFoundException"></exception>
        private static X509Certificate2 GetCertificateFromSystem(string CN, OpenFlags openFlags)
        {
            X509Certificate2Collection certificateCollection = GetCertificatesFromSystem(CN, openFlags);
            if (certificateCollection.Count < 1)
            {
                throw new CertificateNotFoundException(
                    $"Can't get certificate '{CN}' from system with flags: {openFlags}");
            }

            return certificateCollection[0];
        }

        /// <summary>
        /// Searches for specific certificate
        /// </summary>
        /// <param name="CN"></param>
        /// <param name="openFlags"></param>
        /// <returns></returns>
        public static X509Certificate2Collection GetCertificatesFromSystem(string CN, OpenFlags openFlags)
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(openFlags);
                return store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, CN, false);
            }
        }

        /// <summary>
        /// Generates a self-signed certificate and stores it in the machine's
        /// Personal certificate store (Local Computer\Personal).
        /// </summary>
        /// <param name="CN">The subject's distinguished name (Common Name).</param>
        /// <param name="pathToMakeCert">The path to makecert.exe; if not
        /// specified, the current directory is checked for makecert.exe</param>
        /// <param name="enableClientUsage">
        /// If true, the certificate is flagged for usage as both
        /// TLS Server and TLS Client.
        /// </param>
        public static void InstallSelfSignedCertificate(
            string CN,
            string pathToMakeCert,
            bool enableClientUsage = false)
        {
            if (CN is null)
            {
                throw new ArgumentNullException(nameof(CN));
            }

            try
            {
                X500DistinguishedName dn =
                    new X500DistinguishedName(CN);

                var altNames = new HashSet<string>(
                    StringComparer.OrdinalIgnoreCase);
                GetMachineName(altNames);
                GetDnsAltNames(altNames);

                var san = new SubjectAlternativeNameBuilder();
                foreach (string altName in altNames.Where((name) => !String.IsNullOrEmpty(name)))
                {
                    san.AddDnsName(altName);
                }

                using (RSA rsa = RSA.Create(2048))
                using (X509Store store = new X509Store(
                    StoreName.My,
                    StoreLocation.LocalMachine))
                {
                    store.Open(OpenFlags.ReadWrite | OpenFlags.OpenExistingOnly);

                    // https://oidref.com/1.3.6.1.5.5.7.3.1
                    OidCollection usages = new OidCollection
                    {
                        new Oid("1.3.6.1.5.5.7.3.1") // TLS Server
                    };

                    if (enableClientUsage)
                    {
                        usages.Add(new Oid("1.3.6.1.5.5.7.3.2")); // TLS Client
                    }

                    CertificateRequest req = new CertificateRequest(
                        dn,
                        rsa,
                        HashAlgorithmName.SHA256,
                        RSASignaturePadding.Pkcs1)
                    {
                        CertificateExtensions =
                        {
                            new X509KeyUsageExtension(
                                X509KeyUsageFlags.KeyCertSign
                                | X509KeyUsageFlags.DataEncipherment
                                | X509KeyUsageFlags.KeyEncipherment
                                | X509KeyUsageFlags.DigitalSignature,
                                false),
                            new X509EnhancedKeyUsageExtension(
                                usages,
                                false),
                        },
                    };

                    req.CertificateExtensions.Add(san.Build());

                    X509SubjectKeyIdentifierExtension ski =
                        new X509SubjectKeyIdentifierExtension(
                            req.PublicKey,
                            false);

                    req.CertificateExtensions.Add(ski);

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat(
                            "Create Self-Signed Certificate: {0} \r\n{1}",
                            CN,
                            string.Join(", \r\n", from ce in req.CertificateExtensions
                                select ce.Format(false)));
                    }

                    DateTimeOffset now = DateTimeOffset.UtcNow.AddDays(-1);
                    const int NumberOfYearOfValidity = 20;
                    using (X509Certificate2 cert = req.CreateSelfSigned(now,
                        now.AddYears(NumberOfYearOfValidity)))
                    {
                        cert.FriendlyName = CN.Substring(3);

                        // Use the certificate once to normalize the stored material.
                        // I don't really believe this is necessary, but it's what all the
                        // sample code does, so... :)
                        string tmpCertPassword = Path.GetRandomFileName();
                        using (X509Certificate2 normalized = new X509Certificate2(
                                   cert.Export(X509ContentType.Pfx, tmpCertPassword),
                                   tmpCertPassword,
                                   X509KeyStorageFlags.MachineKeySet
                                   | X509KeyStorageFlags.Exportable
                                   | X509KeyStorageFlags.PersistKeySet))
                        {
                            store.Add(normalized);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("InstallSelfSignedCertificate({0}): {1}", CN, e);
                throw new ApplicationException($"InstallSelfSignedCertificate({CN}): {e.GetType().Name}", e);
            }
        }

        private static void GetMachineName(HashSet<string> altNames)
        {
            try
            {
                altNames.Add(Environment.MachineName);
            }
            catch (Exception e)
            {
                log.WarnFormat("Environment.MachineName: {0}", e);
                // Nothing else we can do
            }
        }

        private static void GetDnsAltNames(HashSet<string> altNames)
        {
            try
            {
                // Get the DNS host entry
                // Use an empty string to get the currently executing host
                IPHostEntry hostEntry = Dns.GetHostEntry(String.Empty);
                altNames.Add(hostEntry.HostName);
                // Add the lesser of the two again, used for lookups.
                altNames.Add(hostEntry.HostName.Split('.')[0]);
            }
            catch (Exception exc)
            {
                log.WarnFormat("Dns.GetHostEntry: {0}", exc);
            }
        }

        /// <summary>
        /// Checks whether certificate exists with a given common name.
        /// </summary>
        /// <param name="CN"></param>
        /// <returns></returns>
        public static bool CertificateExists(string CN)
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.OpenExistingOnly);
                return store.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, CN, false).Count == 1;
            }
        }

        public static X509Certificate2 CreateAndInstallCertificate()
        {
            return CreateAndInstallCertificate($"CN={OrionCertificateName}");
        }

        public static X509Certificate2 CreateAndInstallCertificate(string CN)
        {
            return CreateAndInstallCertificate(CN, null);
        }

        public static X509Certificate2 CreateAndInstallCertificate(string CN, string pathToMakeCert)
        {
            log.InfoFormat("CreateAndInstallCertificate {0}", CN);

            if (CN != null && CN.IndexOf('"') >= 0)
            {
                throw new ArgumentException("Distinguished name must not contain quotes.", nameof(CN));
            }
            
            string path = Assembly.GetExecutingAssembly().Location;
            if (!string.IsNullOrEmpty(pathToMakeCert))
            {
                path = pathToMakeCert;
            }

            string exePath = path != null
                ? Path.Combine(Path.GetDirectoryName(path), MakecertExe)
                : MakecertExe;

            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                string[] args =
                {
                    "-r", "-pe", "-n \"" + CN + "\"", "-sr " + store.Location, "-ss " + store.Name,
                    "-sky exchange", //Can be used for key exchange
                    "-eku 1.3.6.1.5.5.7.3.1", //Server Identification - id_kp_serverAuth
                    "-len 2048",
                    "-a sha256"
                };
                int exitCode = ProcessRunner.Run(exePath, string.Join(" ", args));

                if (exitCode != 0)
                {
                    throw new ApplicationException($"{MakecertExe} exited with code {exitCode}.");
                }

                X509Certificate2Collection certificateCollection = null;
                for (int i = 0; i < 3; i++)
                {
                    certificateCollection = store.Certificates.Find(
                        X509FindType.FindBySubjectDistinguishedName,
                        CN,
                        false);

                    // There is an edge case where an exception occurs
                    // when the certificate collection object cannot find the certificate
                    // even though the certificate exists (adding to store went through).
                    // There are no consistent conditions to reproduce this.
                    // Adding a sleep call and retry to find the certificate mitigates it.
                    if (certificateCollection != null && certificateCollection.Count == 1)
                    {
                        break;
                    }

                    Thread.Sleep(millisecondsTimeout: 1000);
                }

                int cnt = certificateCollection?.Count ?? 0;
                if (cnt != 1)
                {
                    throw new InvalidOperationException(
                        $"{cnt} certificates with" +
                        $" distinguished name {CN} were found," +
                        $" but one was expected.");
                }

                certificateCollection[0].FriendlyName = CN.Substring(3);
                return certificateCollection[0];
            }
        }

        /// <summary>
        /// Creates the secure string. The plain text is not stored anywhere. <seealso cref="CreateString" />.
        /// </summary>
        /// <param name="text">Plain text.</param>
        /// <returns>Secure string.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="text" /> is null.
        /// </exception>
        public static SecureString CreateSecureString(string text)
        {
            if (text == null) throw new ArgumentNullException();
            UnicodeEncoding textEncoder = new UnicodeEncoding();
            SecureString secureString = new SecureString();
            foreach (char c in text.ToCharArray()) secureString.AppendChar(c);
            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// Creates the string. <seealso cref="CreateSecureString" />.
        /// Use politely, make sure the returned string doesn't escape its context.
        /// </summary>
        /// <remarks>
        /// Use politely, make sure the returned string doesn't escape its context.
        /// </remarks>
        /// <param name="secret">Secret.</param>
        /// <returns>Plain text.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="secret" /> is null.
        /// </exception>
        public static string CreateString(SecureString secret)
        {
            if (secret == null) throw new ArgumentNullException();
            IntPtr secureStringPointer = Marshal.SecureStringToBSTR(secret);
            string plainString = Marshal.PtrToStringBSTR(secureStringPointer);
            Marshal.FreeBSTR(secureStringPointer);
            return plainString;
        }

        /// <summary>
        /// Encrypts text using AES
        /// </summary>
        /// <param name="plainText">Text to encrypt</param>
        /// <param name="key">Key used for encryption</param>
        /// <param name="ivKey">IV</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">one of the arguments is null</exception>
        /// <exception cref="Exception">issue with encryption (see inner exception).</exception>
        public static string Encrypt(string plainText, string key, string ivKey)
        {
            if (String.IsNullOrEmpty(plainText))
                throw new ArgumentNullException("plainText");

            if (String.IsNullOrEmpty(key))
                throw new ArgumentNullException("key");

            if (String.IsNullOrEmpty(ivKey))
                throw new ArgumentNullException("ivKey");

            using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
            {
                aesProvider.Key = Convert.FromBase64String(key);
                aesProvider.IV = Convert.FromBase64String(ivKey);
                aesProvider.Mode = CipherMode.CBC;

                using (MemoryStream stream = new MemoryStream())
                {
                    byte[] encryptedByteArray = EncryptUsingStream(plainText, stream, aesProvider);
                    return Convert.ToBase64String(encryptedByteArray);
                }
            }
        }

        /// <summary>
        /// Decrypts text encrypted using AES
        /// </summary>
        /// <param name="encryptedText">Text to be decrypted</param>
        /// <param name="key">Key used for encryption</param>
        /// <param name="ivKey">IV key used for key derivation function</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">one of the arguments is null</exception>
        /// <exception cref="Exception">issue with decryption (see inner exception)</exception>
        public static string Decrypt(string encryptedText,string key,string ivKey)
        {
            if (String.IsNullOrEmpty(encryptedText))
                throw new ArgumentNullException("encryptedText");

            if (String.IsNullOrEmpty(key))
                throw new ArgumentNullException("Key");

            if (String.IsNullOrEmpty(ivKey))
                throw new ArgumentNullException("Key");

            using (AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider())
            {
                aesProvider.Key = Convert.FromBase64String(key);
                aesProvider.IV = Convert.FromBase64String(ivKey);
                aesProvider.Mode = CipherMode.CBC;

                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(encryptedText)))
                {
                    return DecryptFromStream(stream, aesProvider);
                }
            }
        }

        private string DecryptShort(string encryptedText)
        {
            X509Certificate2 certificate = GetCertificate(certificateDistinguishedName);
            
            RSACryptoServiceProvider key = (RSACryptoServiceProvider)certificate.PrivateKey;
            byte[] encryptedBytes = Convert.FromBase64String(encryptedText);

            byte[] passwordInBytes = key.Decrypt(encryptedBytes, false);
            UnicodeEncoding textEncoder = new UnicodeEncoding();
            string decryptedString = textEncoder.GetString(passwordInBytes);

            return decryptedString;
        }

        private string EncryptAes(string plainText)
        {
            Key key = fileKeyManager.GetDefaultKey();
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.BlockSize = BlockSize;
                aes.GenerateIV();
                aes.Key = key.KeyBytes;
                aes.Mode = CipherMode.CBC;

                using (MemoryStream stream = new MemoryStream())
                {
                    byte[] iv = aes.IV;
                    stream.Write(iv, 0, iv.Length);

                    byte[] encrypted = EncryptUsingStream(plainText, stream, aes);

                    return Prefix + key.KeyId.ToString(CultureInfo.InvariantCulture) + "-" + Convert.ToBase64String(encrypted);
                }
            }
        }

        private string DecryptAes(string encryptedText)
        {
            string[] parts = encryptedText.Remove(0, Prefix.Length).Split('-');
            int keyId = int.Parse(parts[0], CultureInfo.InvariantCulture);
            string cipherText = parts[1];

            Key key = fileKeyManager.GetKey(keyId);
            using (AesCryptoServiceProvider aes = new AesCryptoServiceProvider())
            {
                aes.BlockSize = BlockSize;
                aes.Mode = CipherMode.CBC;
                aes.Key = key.KeyBytes;

                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(cipherText)))
                {
                    byte[] iv = new byte[128 / 8];
                    if (stream.Read(iv, 0, iv.Length) != iv.Length)
                    {
                        throw new InvalidOperationException("Cannot read header.");
                    }

                    aes.IV = iv;
                    return DecryptFromStream(stream, aes);
                }
            }
        }

        /// <summary>
        /// Save the certificate to the Personal Store (Local machine computer).
        /// </summary>
        /// <param name="cert">Certificate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cert" /> is null.</exception>
        /// <exception cref="CryptographicException">Exception occured during import.</exception>
        public static void ImportCertificate(X509Certificate cert,StoreName storeName)
        {
            if (cert == null) throw new ArgumentNullException("cert");
            ImportCertificate(new X509Certificate2(cert),storeName);
        }
        /// <summary>
        /// Save the certificate to the Personal Store (Local machine computer).
        /// </summary>
        /// <param name="cert">Certificate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cert" /> is null.</exception>
        /// <exception cref="CryptographicException">Exception occured during import.</exception>
        public static void ImportCertificate(X509Certificate2 cert, StoreName storeName)
        {
            using (X509Store store = new X509Store(storeName, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(cert);
            }
        }
        /// <summary>
        /// Save the certificate to the Personal Store (Local machine computer).
        /// </summary>
        /// <param name="cert">Certificate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="cert" /> is null.</exception>
        /// <exception cref="CryptographicException">Exception occured during import.</exception>
        public static void ImportCertificate(X509Certificate2 cert)
        {
            ImportCertificate(cert, StoreName.My);
        }

        public static void RemoveCertificate(X509Certificate2 cert)
        {
            using (X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(cert);
            }
        }

        ///<summary>
        /// Clears Orion certificate cache.
        ///</summary>
        public static void ClearCertificateCache()
        {
            _orionCertificate2 = new Lazy<X509Certificate2>(GetCertificateFromSystem, LazyThreadSafetyMode.PublicationOnly);
        }

        internal static string DecryptXml(string encryptedText)
        {
            // This code was taken from http://msdn.microsoft.com/en-us/library/91da8xb6.aspx
            XmlDocument document = new XmlDocument { XmlResolver = null };
            document.LoadXml(encryptedText);
            EncryptedXml encryptedXml = new EncryptedXml(document);
            encryptedXml.DecryptDocument();
            return document.FirstChild.InnerText;
        }

        private static string DecryptFromStream(Stream stream, AesCryptoServiceProvider aes)
        {
            using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                using (StreamReader reader = new StreamReader(cryptoStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        // from http://msdn.microsoft.com/en-us/library/system.security.cryptography.aescryptoserviceprovider(v=vs.110).aspx
        private static byte[] EncryptUsingStream(string plainText, MemoryStream stream, AesCryptoServiceProvider aes)
        {
            using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write))
            {
                using (StreamWriter writer = new StreamWriter(cryptoStream))
                {
                    writer.Write(plainText);
                }

                return stream.ToArray();
            }
        }

        public static AcquiredMutex AcquireCertificateMutex(string certificateName)
        {
            string certName = certificateName ?? OrionCertificateName;
            bool acquired;
            Mutex mutex = CreateGlobalOrLocalMutex($"Mutex-Cert-CN={certName}", out acquired);
            try
            {
                if (!acquired)
                {
                    // Some other process already had opened a mutex.
                    AcquireUnsafeMutex(mutex);
                }
                return new AcquiredMutex(mutex);
            }
            catch
            {
                if (acquired)
                {
                    mutex.ReleaseMutex();
                }
                throw;
            }
        }

        private static void AcquireUnsafeMutex(Mutex mutex)
        {
            log.WarnFormat("Wait for other process Updating certificate security.");
            try
            {
                if (!mutex.WaitOne(TimeSpan.FromHours(1)))
                {
                    throw new TimeoutException("Another process is Updating certificate security.");
                }
            }
            catch (AbandonedMutexException)
            {
                // This is an exception, so the ReleaseMutex could not be called.
                log.WarnFormat("Another process failed Updating certificate security.");
            }
        }

        private static Mutex CreateGlobalOrLocalMutex(string mutexName, out bool acquired)
        {
            string fullMutexName = @"Global\" + mutexName;
            try
            {
                return CreateOrGetMutex(fullMutexName, out acquired);
            }
            catch (UnauthorizedAccessException)
            {
                log.WarnFormat("Cannot Open {0}: unauthorized", fullMutexName); // Other authority created it.
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                // Unlikely case, but not exhaustive to suppose.
                log.WarnFormat("Cannot Open {0}: wrong type or does not exist", fullMutexName);
            }

            // Due to failures treat Global\ as not a containing namespace and create it as local.
            return CreateOrGetMutex(@"Local\" + mutexName, out acquired);
        }

        private static Mutex CreateOrGetMutex(string mutexName, out bool acquired)
        {
            try
            {
                return new Mutex(true, mutexName, out acquired);
            }
            catch (UnauthorizedAccessException)
            {
                acquired = false;
                return Mutex.OpenExisting(mutexName);
            }
        }
				
        /// <summary>
        /// We are using named mutex to synchronize between processes.
        /// There is always a need to release it even if exception occures, so use this.
        /// </summary>
        public struct AcquiredMutex : IDisposable
        {
            private Mutex _mutex;

            public AcquiredMutex(Mutex mutex)
            {
                _mutex = mutex;
            }

            public void Dispose()
            {
                using (Mutex mutex = _mutex)
                {
                    // Setting '_mutex = null;' closes the alias to hide mutex making it unavailable for outside world.
                    _mutex = null; // Closing alias
                    mutex.ReleaseMutex();
                    // Do not use object from here...
                } // using invokes Dispose
            }
        }
    }

    internal abstract class NativeMethods
    {
        internal const uint CERT_KEY_PROV_INFO_PROP_ID = 2;
        internal const int CRYPT_E_NOT_FOUND = unchecked((int)0x80092004);
        internal const uint CRYPT_MACHINE_KEYSET = 0x20;

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern SafeLocalAllocHandle LocalAlloc([In] uint uFlags, [In] IntPtr sizetdwBytes);

        [DllImport("crypt32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern bool CertGetCertificateContextProperty([In] IntPtr pCertContext, [In] uint dwPropId,
            [In][Out] SafeLocalAllocHandle pvData, [In][Out] ref uint pcbData);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct CRYPT_KEY_PROV_INFO
        {
            internal string pwszContainerName;
            internal string pwszProvName;
            internal uint dwProvType;
            internal uint dwFlags;
            internal uint cProvParam;
            internal IntPtr rgProvParam;
            internal uint dwKeySpec;
        }
    }

    internal sealed class SafeLocalAllocHandle : SafeHandleZeroOrMinusOneIsInvalid
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        [SuppressUnmanagedCodeSecurity]
        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
        private static extern IntPtr LocalFree(IntPtr handle);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        internal static extern SafeLocalAllocHandle LocalAlloc([In] uint uFlags, [In] IntPtr sizetdwBytes);

        private SafeLocalAllocHandle() : base(true)
        {
        }

        internal SafeLocalAllocHandle(IntPtr handle) : base(true)
        {
            SetHandle(handle);
        }

        protected override bool ReleaseHandle()
        {
            return LocalFree(handle) == IntPtr.Zero;
        }

        internal static SafeLocalAllocHandle Create(uint length)
        {
            SafeLocalAllocHandle localHandle = LocalAlloc(0x0000, new IntPtr(length));
            if ((localHandle == null) || (localHandle.IsInvalid))
            {
                throw new OutOfMemoryException();
            }

            return localHandle;
        }

        internal static SafeLocalAllocHandle Create(uint length, uint uFlags)
        {
            SafeLocalAllocHandle localHandle = LocalAlloc(uFlags, new IntPtr(length));
            if ((localHandle == null) || (localHandle.IsInvalid))
            {
                throw new OutOfMemoryException();
            }

            return localHandle;
        }

        internal static SafeLocalAllocHandle InvalidHandle => new SafeLocalAllocHandle(IntPtr.Zero);
    }
}
