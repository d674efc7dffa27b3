using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Microsoft.AspNetCore.DataProtection;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Class LicenseDataProtector.
    /// Implements the <see cref="ILicenseDataProtector" />
    /// </summary>
    /// <seealso cref="ILicenseDataProtector" />
    internal class LicenseDataProtector : ILicenseDataProtector
    {
        /// <summary>
        /// The log
        /// </summary>
        private static readonly Log s_log = new Log();

        /// <summary>
        /// The cert file name
        /// </summary>
        private const string CertFileName = "slr.cer";

        /// <summary>
        /// The protector
        /// </summary>
        private readonly IDataProtector _protector;

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseDataProtector" /> class.
        /// </summary>
        public LicenseDataProtector()
        {
            // The purpose string isolates this protector; data protected under another purpose
            // cannot be unprotected here.
            _protector = GetDataProtectionProvider().CreateProtector("LicenseDataProtector");
        }

        /// <summary>
        /// Gets the data protection provider.
        /// </summary>
        /// <returns>IDataProtectionProvider.</returns>
        private IDataProtectionProvider GetDataProtectionProvider()
        {
            // The certificate file is expected in a Certificate folder next to the executing
            // assembly.
            var certificateFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\Certificate\";

            // Ensure the certificate exists
            if (File.Exists(certificateFolder + CertFileName))
            {
                using (StreamReader sr = new StreamReader(certificateFolder + CertFileName))
                {
                    // Read() returns only the first character, as an int, so the application name
                    // is that number's decimal text and the rest of the file is ignored.
                    var protectionKey = sr.Read();

                    // The application name chooses the key isolation, so changing it makes
                    // existing protected data unreadable.
                    return DataProtectionProvider.Create(protectionKey.ToString());
                }
            }
            else
            {
                return DataProtectionProvider.Create("SlrG4");
            }
        }

        /// <summary>
        /// Protects the specified plaintext.
        /// </summary>
        /// <param name="plaintext">The plaintext.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] Protect(byte[] plaintext)
        {
            return _protector.Protect(plaintext);
        }

        /// <summary>
        /// Protects the specified plaintext.
        /// </summary>
        /// <param name="plaintext">The plaintext.</param>
        /// <returns>System.String.</returns>
        public string Protect(string plaintext)
        {
            return _protector.Protect(plaintext);
        }

        /// <summary>
        /// Unprotects the specified protected data.
        /// </summary>
        /// <param name="protectedData">The protected data.</param>
        /// <returns>System.Byte[].</returns>
        /// <exception cref="CryptographicException"></exception>
        public byte[] Unprotect(byte[] protectedData)
        {
            try
            {
                return _protector.Unprotect(protectedData);
            }
            catch (CryptographicException e)
            {
                s_log.Error("Failed to decrypt settings.", e);
                // Logged and rethrown so callers still see the failure.
                throw;
            }
        }

        /// <summary>
        /// Unprotects the specified protected data.
        /// </summary>
        /// <param name="protectedData">The protected data.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="CryptographicException"></exception>
        public string Unprotect(string protectedData)
        {
            try
            {
                return _protector.Unprotect(protectedData);
            }
            catch (CryptographicException e)
            {
                s_log.Error("Failed to decrypt settings.", e);
                throw;
            }
        }
    }
}
