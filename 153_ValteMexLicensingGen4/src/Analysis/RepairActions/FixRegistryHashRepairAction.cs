/*
 * Recomputes the SHA-1 digest of the whole license store file and writes it as the registry-held
 * store hash, so the registry value matches the file's current bytes, then reports success.
 */
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using System.IO;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    class FixRegistryHashRepairAction : RepairActionBase
    {
        public override string ActionName => "Fix registry data";

        internal override void Run()
        {
            // If the file cannot be read, this throws before the registry is touched.
            var licenseStoreContent = File.ReadAllBytes(LicenseStoreTask.LicenseStoreFileName);
            byte[] licenseStoreHash;
            using (SHA1 sha1 = new SHA1CryptoServiceProvider())
            {
                licenseStoreHash = sha1.ComputeHash(licenseStoreContent);
            }

            new RegistryAncillaryStore(null).StoreHash = licenseStoreHash;

            Print("Registry data fixed successfully");
        }
    }
}
