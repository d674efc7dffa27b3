/*
 * Opens the ancillary registry key for writing and applies the registry rights from RegistryUtil
 * to it. It throws ApplicationException when the key is absent.
 */
using System;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.RepairActions
{
    internal class SetRegistryPrivilegesRepairAction : RepairActionBase
    {
        public override string ActionName => "Set registry privileges";

        internal override void Run()
        {
            // The key must be writable, because changing its ACL needs write access to the key.
            var regKey = RegistryTask.GetSwKey(writable: true);

            if (regKey == null)
            {
                // A missing key counts as a failure and is not skipped. RecreateStoreRepairAction
                // depends on this, since it does not catch this exception.
                throw new ApplicationException("ValteMex key not found");
            }

            RegistryUtil.GetInstance().SetRegistryRights(regKey);
            
            // GetSwKey hands back an open key that the caller owns, so this action closes it.
            regKey.Close();

            Print("Registry permissions set successfully");
        }
    }
}
