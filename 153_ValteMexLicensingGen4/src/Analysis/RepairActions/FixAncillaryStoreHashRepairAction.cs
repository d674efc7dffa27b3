/*
 * Makes the ancillary store's recorded hash match the license store file as it is now. It reads
 * the whole file, computes a SHA-1 digest of its bytes and assigns that digest to
 * AncillaryStoreFactory.Store.StoreHash. If the file is missing, ReadAllBytes throws and
 * PerformRepair wraps the exception.
 */
using System.IO;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class FixAncillaryStoreHashRepairAction : RepairActionBase
    {
        public override string ActionName => "Fix registry data";
     
        internal override void Run()
        {
            var data = File.ReadAllBytes(LicenseStoreTask.LicenseStoreFileName);
            byte[] hash;
            using (var sha1 = SHA1.Create())
            {
                hash = sha1.ComputeHash(data);
            }

            AncillaryStoreFactory.Store.StoreHash = hash;

            Print("Registry data fixed successfully");
        }
    }
}
