using System;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework.Store
{
    internal class SecureLicense : ISecurityVerify
    {
        // Verify data asymmetrically using the publisher's certificate.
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
            System.Security.Cryptography.Oid oid = new System.Security.Cryptography.Oid("1.2.840.113549.1.7.1", "Data");
            ContentInfo contentInfo = new ContentInfo(oid, dataToVerify);
            SignedCms signedCms = new SignedCms(contentInfo, true);
            try
            {
                // signedHash was SIGN'ed with the decimal data and valid cert, open it
                signedCms.Decode(signedHash);

                // verify the signature
                signedCms.CheckSignature(true);

                // worked, we're done
                return true;
            }
            catch
            {
                // failure, we're outta here
                return false;
            }
        }

        // Verify data symmetrically using node lock information
        public bool VerifyNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            return NodeLock.ValidateNodeLockInfo(nodeLockInformation, serialNumber, licenseInterfaceRevision);
        }
    }
}
