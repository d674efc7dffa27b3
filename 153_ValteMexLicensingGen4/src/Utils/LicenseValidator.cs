/*
 * Checks license node locks and signatures by creating a new SecureLicense for each call from the
 * hardware details fixed at construction; no other state is kept between calls.
 */
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Utils
{
    public class LicenseValidator : ILicenseValidator
    {
        public LicenseValidator(IHardwareDetails details = null)
        {
            // When no details are injected, the default hardware details are used for every check.
            this.HardwareDetails = details ?? new DefaultHardwareDetails();
        }

        public IHardwareDetails HardwareDetails { get; }

        public bool IsValidNodeLock(ILicense license, byte[] serialNumber)
        {
            // A missing license or serial number counts as invalid instead of raising an error.
            if (license == null || serialNumber == null)
            {
                return false;
            }
            SecureLicense obj = new SecureLicense(this.HardwareDetails);
            // The node lock is valid exactly when a matching entry is found, that is, when
            // FindNodeLock returns non-null.
            return obj.FindNodeLock(license.NodeLockInformation, serialNumber, license.FileFormatRevision, license.LicenseType) != null;
        }

        public byte[] FindNodeLock(byte[] nodeData, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            return new SecureLicense(this.HardwareDetails).FindNodeLock(nodeData, serialNumber, licenseInterfaceRevision);
        }

        public bool IsValidSignature(byte[] dataToVerify, byte[] signedHash)
        {
            return new SecureLicense(this.HardwareDetails).VerifyDataUsingCertificate(dataToVerify, signedHash);
        }
    }
}
