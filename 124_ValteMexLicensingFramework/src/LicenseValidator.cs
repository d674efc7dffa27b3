using System;
using ValteMex.Licensing.Framework.Interfaces;
using ValteMex.Licensing.Framework.Store;

namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// Application should use this class to verify data integrity and digital signature of a license.
    /// </summary>
    internal class LicenseValidator : ILicenseValidator
    {
        /// <summary>
        /// Checks the license.
        /// </summary>
        /// <param name="licenseData">License data, which needs to be verified.</param>
        /// <returns>true if a licensed data has not been tampered with; otherwise false</returns>
        public bool IsLicenseValid(byte[] licenseData, byte[] signature, byte[] nodeLockInfo, byte[] serialNumber, LicenseType type, byte licenseInterfaceRevision)
        {
            if (licenseData == null)
            {
                throw new ArgumentNullException("licenseData");
            }
            if (signature == null)
            {
                throw new ArgumentNullException("signature");
            }

            var secureLicense = new SecureLicense();
            var flag = false;
            // Evaluation, extension and free-tool licenses are not bound to a machine, so only the
            // signature is checked for them.
            switch (type)
            {
                case LicenseType.Evaluation:
                case LicenseType.EvalExtension:
                case LicenseType.FreeTool:
                    flag = true;    // evaluation and free tool no-node-lock
                    break;
                default:
                    if (nodeLockInfo == null)
                    {
                        throw new ArgumentNullException("nodeLockInfo");
                    }
                    if (serialNumber == null)
                    {
                        throw new ArgumentNullException("serialNumber");
                    }
                    flag = secureLicense.VerifyNodeLock(nodeLockInfo, serialNumber, licenseInterfaceRevision);
                    break;
            }
            // Both checks must pass; the node lock result is checked first, which skips the
            // certificate check when binding fails.
            return (flag && secureLicense.VerifyDataUsingCertificate(licenseData, signature));
        }
    }
}
