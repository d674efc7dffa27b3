/*
 * Deletes the whole ancillary registry key under HKLM, found by the RegistryUtil prefix and suffix
 * for the Ancilliary region, along with everything beneath it.
 */
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class DeleteRegistryRepairAction : RepairActionBase
    {
        public override string ActionName => "Delete registry key";

        internal override void Run()
        {
            var prefix = RegistryUtil.GetInstance().GetPrefix(RegistryUtil.Region.Ancilliary);
            var suffix = RegistryUtil.GetInstance().GetSuffix(RegistryUtil.Region.Ancilliary);

            // The child key is opened here only to test whether it exists. The deletion itself
            // goes through the parent.
            using (var parentKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(prefix, writable: true))
            using (var regKey = parentKey?.OpenSubKey(suffix, writable: true))
            {
                if (regKey != null)
                {
                    // DeleteSubKeyTree removes the suffix key and all its subkeys and values. It
                    // is called on the parent because a key cannot delete itself.
                    parentKey.DeleteSubKeyTree(suffix);
                }
            }
            
            // This is logged whether or not a key was found and deleted.
            Print("Registry data deleted successfully");
        }
    }
}
