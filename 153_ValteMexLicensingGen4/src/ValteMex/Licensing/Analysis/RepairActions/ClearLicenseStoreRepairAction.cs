/*
 * Repair action that removes license store data by running the store-delete action and then the
 * registry-delete action, printing a message before and after.
 */
using ValteMex.Licensing.Gen4.Analysis.RepairActions;

namespace ValteMex.Licensing.Analysis.RepairActions
{
    internal class ClearLicenseStoreRepairAction : RepairActionBase
    {
        public override string ActionName
        {
            get { return "Removing License Store"; }
        }

        internal override void Run()
        {
            Print("Removing license store data");
            // An exception here skips the registry step and the success message.
            new DeleteLicenseStoreRepairAction().Run();
            new DeleteRegistryRepairAction().Run();
            Print("All License store data removed successfully");
        }
    }
}
