using System;
using System.Security.Cryptography;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Class LicenseDataProtectorWindows.
    /// Implements the <see cref="ILicenseDataProtector" />
    /// </summary>
    /// <seealso cref="ILicenseDataProtector" />
    internal class LicenseDataProtectorWindows : ILicenseDataProtector
    {
        /// <summary>
        /// Protects the specified plaintext.
        /// </summary>
        /// <param name="plaintext">The plaintext.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] Protect(byte[] plaintext)
        {
            // LocalMachine scope lets any account on this machine unprotect the data, and the data
            // cannot be unprotected on another machine.
            return ProtectedData.Protect(plaintext, null, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Unsupported this instance.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported on Windows.</exception>
        public string Protect(string plaintext)
        {
            // Only byte arrays are supported; callers must encode strings themselves.
            throw new NotSupportedException("Not supported on Windows.");
        }

        /// <summary>
        /// Unprotects the specified protected data.
        /// </summary>
        /// <param name="protectedData">The protected data.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] Unprotect(byte[] protectedData)
        {
            // Throws CryptographicException for data protected on another machine or damaged data.
            return ProtectedData.Unprotect(protectedData, null, DataProtectionScope.LocalMachine);
        }

        /// <summary>
        /// Unsupported this instance.
        /// </summary>
        /// <exception cref="NotSupportedException">Not supported on Windows.</exception>
        public string Unprotect(string protectedData)
        {
            throw new NotSupportedException("Not supported on Windows.");
        }
    }
}
