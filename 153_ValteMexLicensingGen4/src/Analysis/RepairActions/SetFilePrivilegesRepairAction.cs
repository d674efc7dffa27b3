/*
 * Applies the store's file ACLs to the license store path through
 * FileUtility.SetStoreFilePrivileges. Before that, it logs a warning when the process user is not
 * an administrator.
 */
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class SetFilePrivilegesRepairAction : RepairActionBase
    {
        public override string ActionName => "Set file privileges";

        internal override void Run()
        {
            var path = LicenseStoreTask.LicenseStoreFileName;

            // The administrator check only adds a warning. The permission change is still
            // attempted, and any failure from it propagates.
            if (!Utility.IsAnAdministrator())
            {
                Print("Attempt to set file permissons might fail - user is not member of Administrators group");
            }

            FileUtility.SetStoreFilePrivileges(path);

            Print("File permissions set successfully");
        }
    }
}
