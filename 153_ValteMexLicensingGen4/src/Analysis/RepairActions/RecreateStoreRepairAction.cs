/*
 * Rebuilds the license store in a fixed order. It first clears the store, then saves a fresh
 * primary store from a test DAL instance. Next it sets ACLs on the store file, and finally sets
 * ACLs on the ancillary registry key. Failures while setting file permissions are only logged. Any
 * failure from the other steps leaves Run and stops the steps after it.
 */
using ValteMex.Licensing.Analysis.RepairActions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class RecreateStoreRepairAction : RepairActionBase
    {
        public override string ActionName => "Recreate license store";

        internal override void Run()
        {
            // Run is called directly rather than through PerformRepair, so any exception from the
            // clear step reaches the caller unwrapped.
            var action = new ClearLicenseStoreRepairAction();
            
            action.Run();
            
            // The using block keeps the DAL alive through the permission steps. It is disposed
            // only after the final message has been logged.
            using (var licenseDAL = LicenseStoreDAL.NewTestInstance())
            {
                licenseDAL.PrimaryStore.Save();

                try
                {
                    var setFilePrivilegesRepairAction = new SetFilePrivilegesRepairAction();
                    // Calling Run directly instead of PerformRepair keeps the raw exception type.
                    // That is what lets the two catch clauses below match SecurityException and
                    // InvalidOperationException.
                    setFilePrivilegesRepairAction.Run();
                }
                catch (System.Security.SecurityException securityException)
                {
                    // Only SecurityException and InvalidOperationException are caught here. Any
                    // other exception from the file step propagates and skips the registry step.
                    Log.ErrorFormat("Exception was thrown while attempting to set license store permissions: {0}", securityException);
                }
                catch (System.InvalidOperationException invalidOperationException)
                {
                    var message = "An InvalidOperationException was thrown while attempting to set file permissions. " +
                                  "This is most likely due to the ACLs not being in canonical order. This can " +
                                  "happen when a machine is cloned without running the sysprep utility. See ineer exception: {0}";
                    Log.ErrorFormat(message, invalidOperationException);
                }
                
                // The registry step has no try block. It throws ApplicationException when the
                // ancillary key is missing, and that exception ends Run before the final message.
                var setRegistryRepairAction = new SetRegistryPrivilegesRepairAction();
                setRegistryRepairAction.Run();

                Print("License store repair finished");
            }
        }
    }
}
