/*
 * Reports whether the current user is an administrator, and which access rules the Authenticated
 * Users group holds on the license store file and on the software registry key. Each check runs
 * only when its target exists. The two checks are wrapped separately, so an exception in the file
 * check is logged and the registry check still runs. Rules are matched by translating each rule's
 * identity to a SID string and comparing it with the well-known Authenticated Users SID. The
 * dictionary overload ignores earlier results and returns Informative.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class UserTask : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;

        public string Id => "UserTask";

        public override string TaskName
        {
            get { return "User Task"; }
        }

        internal override void Run()
        {
            bool isAdministrator = Utility.IsAnAdministrator();
            Print("User is administrator", isAdministrator);
            // Authenticated Users is not tied to a domain, so a null domain SID is accepted here.
            var sid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);

            try
            {
                var fileInfo = new FileInfo(LicenseStoreTask.LicenseStoreFileName);
                Print("License store file exists", fileInfo.Exists);
                if (fileInfo.Exists)
                {
                    CheckFilePrivileges(fileInfo, sid);
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred when trying to check file privileges", ex);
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
            catch (Exception ex)
            {
                Log.Error("Exception occurred when trying to check registry privileges", ex);
            }
        }

        /// <summary>
        /// Returns null when the identity cannot be translated to a SID. string.Equals then
        /// compares null with a non-null SID value and yields false, so such rules are skipped
        /// rather than stopping the check.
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

        /// <summary>
        /// This duplicates the registry overload because file and registry rules are separate
        /// types.
        /// </summary>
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
            // One line is printed for each matching rule, so a key with no Authenticated Users
            // rules prints nothing beyond the existence line.
            foreach (RegistryAccessRule rule in RegistryTask.GetAccessRules(regKey).FindAll(o => string.Equals(Translate(o), sid.Value)))
            {
                Print("Registry - Authenticated Users' Privileges", $"Rights: [{rule.RegistryRights}], Access: [{rule.AccessControlType}]");
            }
        }

        private void CheckFilePrivileges(FileInfo fileInfo, SecurityIdentifier sid)
        {
            // A single group may match several rules, for example separate Allow and Deny entries,
            // and each is printed.
            foreach (FileSystemAccessRule rule in LicenseStoreTask.GetFileAccessRules(fileInfo).FindAll(o => string.Equals(Translate(o), sid.Value)))
            {
                Print("License store - Authenticated Users' Privileges", $"Rights: [{rule.FileSystemRights}], Access: [{rule.AccessControlType}]");
            }
        }

        public TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Defaults to 5, and callers can reassign it.
        /// </summary>
        public int Order { get; set; } = 5;
    }
}
