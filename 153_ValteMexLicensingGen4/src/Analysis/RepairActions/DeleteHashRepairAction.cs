/*
 * Removes the "Data" value from the ancillary registry key under HKLM and leaves the key itself in
 * place. The key path is the prefix and suffix that RegistryUtil gives for the Ancilliary region.
 */
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class DeleteHashRepairAction : RepairActionBase
    {
        public override string ActionName => "Delete hash";

        internal override void Run()
        {
            var prefix = RegistryUtil.GetInstance().GetPrefix(RegistryUtil.Region.Ancilliary);
            var suffix = RegistryUtil.GetInstance().GetSuffix(RegistryUtil.Region.Ancilliary);

            // Both keys are opened writable, since DeleteValue needs write access. If the parent
            // key is missing, the null-conditional call leaves regKey null, so the same branch
            // handles both cases.
            using (var parentKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(prefix, writable: true))
            using (var regKey = parentKey?.OpenSubKey(suffix, writable: true))
            {
                if (regKey != null)
                {
                    // Passing false means an absent "Data" value is not treated as an error.
                    regKey.DeleteValue("Data", false);
                }
                else
                {
                    Print("SW Key does not exist");
                }
            }

            // This message is logged even on the branch above where the key did not exist.
            Print("Registry hash data deleted successfully");
        }
    }
}
