/*
 * Deletes the license store file at the path that LicenseStoreTask resolves. File.Delete does not
 * treat an already missing file as an error. Other IO or access failures propagate to
 * PerformRepair, which wraps them.
 */
using System.IO;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class DeleteLicenseStoreRepairAction : RepairActionBase
    {
        public override string ActionName => "Delete license store";
     
        internal override void Run()
        {
            File.Delete(LicenseStoreTask.LicenseStoreFileName);
            
            Print("License store deleted successfully");
        }
    }
}
