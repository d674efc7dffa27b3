/*
 * Works out a license's node-lock bytes and checks a detached CMS signature over license data.
 * FindNodeLock returns an empty array for Evaluation, FreeTool and VolumeCommercial types and null
 * when an input is missing. Otherwise it hands off to a NodeLock built with the optional hardware
 * details. VerifyDataUsingCertificate logs any decode or signature failure and returns false.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    class SecureLicense
    {
        /// <summary>
        /// Handed to every NodeLock this instance creates; stays null when the constructor gets no
        /// argument.
        /// </summary>
        private readonly IHardwareDetails _details;

        public SecureLicense(IHardwareDetails details = null)
        {
            _details = details;
        }

        private static readonly Log _log = new Log();

        public byte[] FindNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            // With a null type the unlocked-type shortcut never applies.
            return FindNodeLock(nodeLockInformation, serialNumber, licenseInterfaceRevision, null);
        }

        public byte[] FindNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision, LicenseType ? type)
        {
            if ((type.HasValue) &&
                ((type == LicenseType.Evaluation) ||
                 (type == LicenseType.FreeTool) ||
                 (type == LicenseType.VolumeCommercial)))
            {
                // skip calculation - we don't care about node lock information for these license
                // types - by definition they are not locked
                return new byte[0];
            }

            // The type test runs first, so unlocked types get an empty array even when these
            // inputs are null, while null here means the inputs were missing.
            if (null == nodeLockInformation
                || null == serialNumber)
            {
                return null;
            }

            var nodeLock = new NodeLock(_details);
            return nodeLock.FindNodeLock(nodeLockInformation, serialNumber, licenseInterfaceRevision);
        }

        public bool VerifyDataUsingCertificate(byte[] dataToVerify, byte[] signedHash)
        {
            if (dataToVerify == null)
            {
                throw new ArgumentNullException("dataToVerify");
            }

            if (signedHash == null)
            {
                throw new ArgumentNullException("signedHash");
            }

            var contentInfo = new ContentInfo(new Oid("1.2.840.113549.1.7.1", "Data"), dataToVerify);
            // True makes the signature detached, so the signature holds no content and
            // dataToVerify supplies it.
            var signedCms = new SignedCms(contentInfo, true);

            try
            {
                signedCms.Decode(signedHash);
          
                // True checks only the signature, without validating the certificate chain.
                signedCms.CheckSignature(true);
                return true;
            }
            catch (Exception ex)
            {
                _log.Error("signature doesn't validate", ex);
                return false;
            }
        }
    }
}
