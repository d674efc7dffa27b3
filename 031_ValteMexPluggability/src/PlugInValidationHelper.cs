/*
 * Compares the signing certificate of a plugin file with that of a reference file and throws
 * SecurityException when they differ.
 */
using System;
using System.Security;
using System.Security.Cryptography.X509Certificates;

namespace ValteMex.Pluggability
{
    public sealed class PlugInValidationHelper
    {
        /// <summary>
        /// If no certificate can be read from trustedFile, the check is skipped. Otherwise
        /// fileToCheck must carry a certificate whose public key, serial number, hash and issuer
        /// all equal the reference's under ordinal string comparison, and any difference throws.
        /// </summary>
        internal static void CheckSignature(string trustedFile, string fileToCheck)
        {
            void compare(string propertyName, string program, string package)
            {
                if (string.Equals(program, package))
                {
                    return;
                }

                throw new SecurityException($"Signature from {fileToCheck} is invalid!");
            }

            X509Certificate sCertificate = null;
            try
            {
                sCertificate = X509Certificate.CreateFromSignedFile(trustedFile);
            }
            // Nothing bad, this throws in case of invalid/missing signature
            catch
            {
            }
            // If parent assembly is unsigned, then we should not check plugin signatures
            if (sCertificate == null)
            {
                return;
            }

            X509Certificate pCertificate = null;
            try
            {
                pCertificate = X509Certificate.CreateFromSignedFile(fileToCheck);
            }
            catch (Exception e)
            {
                // sCertificate is non-null here, so this branch always throws, and pCertificate is
                // set whenever the comparisons below run.
                if (sCertificate != null)
                {
                    // if parent assembly is signed then plugin MUST be signed
                    throw new SecurityException($"Signature from {fileToCheck} is missing or invalid!", e);
                }
            }

            compare("Public key", sCertificate.GetPublicKeyString(), pCertificate.GetPublicKeyString());
            compare("Serial number", sCertificate.GetSerialNumberString(), pCertificate.GetSerialNumberString());
            compare("Cert hash", sCertificate.GetCertHashString(), pCertificate.GetCertHashString());
            compare("Issuer", sCertificate.Issuer, pCertificate.Issuer);
        }
    }
}
