/*
 * Diagnostic task that logs whether the user is an administrator. It then lists the allow and deny
 * rules for the Authenticated Users group on the license store file and on the ancillary registry
 * key. Rules are matched by converting each rule's identity back to a SID and comparing it with
 * the well-known SID. The task always reports an informative result.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class UserTaskWindows : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "UserTaskWindows";
        public override string TaskName => "User Task Windows";

        internal override void Run()
        {
            var isAdmin = Utility.IsAnAdministrator();
            Print("User is administrator", isAdmin);
            // This builds the well-known Authenticated Users SID. A null domain SID is accepted
            // for this SID type because it is not domain-relative.
            var sid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
            // The file check and the registry check each have their own try block. A failure in
            // the file check is logged and does not skip the registry check.
            try
            {
                var fileInfo = new FileInfo(LicenseStoreTask.LicenseStoreFileName);

                Print("License store file exists", fileInfo.Exists);

                if (fileInfo.Exists)
                {
                    CheckFilePrivileges(fileInfo, sid);
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred when trying to check file privileges", e);
            }

            try
            {
                var regKey = RegistryTask.GetSwKey();

                Print("Registry key exists", regKey != null);
                
                if (regKey != null)
                {
                    CheckRegistryPrivileges(regKey, sid);
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred when trying to check registry privileges", e);
            }
        }

        /// <summary>
        /// The rules come with NTAccount identities, so each is translated back to a SID string for
        /// comparison. Any translation failure returns null, which makes the rule fail the match
        /// instead of aborting the filter.
        /// </summary>
        private string Translate(RegistryAccessRule rule)
        {
            try
            {
                return rule.IdentityReference.Translate(typeof(SecurityIdentifier)).Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string Translate(FileSystemAccessRule rule)
        {
            try
            {
                return rule.IdentityReference.Translate(typeof(SecurityIdentifier)).Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void CheckRegistryPrivileges(RegistryKey regKey, SecurityIdentifier sid)
        {
            var rules = RegistryTask.GetAccessRules(regKey);

            // FindAll keeps only the rules whose translated SID equals the Authenticated Users SID
            // exactly. A rule that returned null never matches, because the SID value is not null.
            foreach (var accessRule in rules.FindAll(o => string.Equals(Translate(o), sid.Value)))
            {
                Print("Registry - Authenticated Users' Privileges", string.Format("Rights: [{0}], Access: [{1}]", accessRule.RegistryRights, accessRule.AccessControlType));
            }
        }

        private void CheckFilePrivileges(FileInfo fileInfo, SecurityIdentifier sid)
        {
            var rules = LicenseStoreTask.GetFileAccessRules(fileInfo);

            // Filtering works the same way as for the registry key, applied here to the file's
            // explicit and inherited rules.
            foreach (var accessRule in rules.FindAll(o => string.Equals(Translate(o), sid.Value)))
            {
                Print("License store - Authenticated Users' Privileges", string.Format("Rights: [{0}], Access: [{1}]", accessRule.FileSystemRights, accessRule.AccessControlType));
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 5, the same value UserTaskLinux uses.
        /// </summary>
        public int Order { get; set; } = 5;
    }
}
