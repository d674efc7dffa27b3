using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Xml.Serialization;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
   internal class SecureLicense
   {
      private static readonly Log _log = new Log();
      private readonly IHardwareDetails _details;

      public SecureLicense(IHardwareDetails details = null)
      {
         _details = details;
      }

      public byte[] FindNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision)
      {
         return FindNodeLock(nodeLockInformation, serialNumber, licenseInterfaceRevision, null);
      }

      /// <summary>
      /// Find Node lock
      /// </summary>
      /// <param name="nodeLockInformation"></param>
      /// <param name="serialNumber"></param>
      /// <param name="licenseInterfaceRevision"></param>
      /// <param name="type">optional: pass Evaluation, Free, or VC to skip checking hardware</param>
      /// <returns></returns>
      public byte[] FindNodeLock(byte[] nodeLockInformation, byte[] serialNumber, byte licenseInterfaceRevision, LicenseType? type)
      {
         // short circuit for Evals/Free Tools/VCs
         if (type != null)
         {
            switch (type)
            {
               case LicenseType.Evaluation:
               case LicenseType.FreeTool:
               case LicenseType.VolumeCommercial:
                  return new byte[0]; // empty byte array will eventually call any license "valid" on this machine.
            }
         }

         if (nodeLockInformation == null || serialNumber == null)
         {
            return null;
         }

         var nodeLock = new NodeLock(_details);
         return nodeLock.FindNodeLock(nodeLockInformation, serialNumber, licenseInterfaceRevision);
      }

      /// <summary>
      /// Verify Digital Signature using X509Certificate
      /// </summary>
      /// <param name="dataToVerify">Data that was signed.</param>
      /// <param name="signedHash">Detached CMS signature of the data.</param>
      /// <returns>True if validated, false if the signature does not validate.</returns>
      public bool VerifyDataUsingCertificate(byte[] dataToVerify, byte[] signedHash)
      {
         if (dataToVerify == null)
            throw new ArgumentNullException("dataToVerify");

         if (signedHash == null)
            throw new ArgumentNullException("signedHash");

         var cms = new SignedCms(new ContentInfo(new Oid("1.2.840.113549.1.7.1", "Data"),dataToVerify), true);

         try
         {
            cms.Decode(signedHash);
            cms.CheckSignature(true);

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
