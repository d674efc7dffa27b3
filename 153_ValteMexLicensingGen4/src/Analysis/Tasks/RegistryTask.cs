/*
 * Diagnostic task that inspects the ancillary registry key under HKLM. It logs whether the key
 * exists and whether it has "Data" and "Alg" values. It also logs the key's last write time in
 * local time and UTC, and each access rule on the key. Its static helpers, which open the key,
 * list its rules and build a display name, are used by the registry repair actions and the Windows
 * user task. The task always reports an informative result.
 */
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class RegistryTask : TaskBase, IDiagnosticTask
    {
        /// <summary>
        /// This is the display name that GetPrintableKeyName puts in place of the real suffix.
        /// </summary>
        private const string NewRootName = "SWRoot";
        
        public string Name => TaskName;
        public string Id => "RegistryTask";
        public override string TaskName => "Registry Task";

        internal override void Run()
        {
            // The key is opened read-only, which is enough for listing values and reading the ACL.
            var regKey = GetSwKey();

            Print("Registry SW root exists", regKey != null);

            if (regKey != null)
            {
                var valueNames = regKey.GetValueNames();

                bool entryData = false;
                bool entryAlg = false;
                
                // Value names are compared by exact, case-sensitive equality. A value named "data"
                // would not count as "Data".
                foreach (var valueName in valueNames)
                {
                    if (valueName == "Data")
                    {
                        entryData = true;
                    }
                    else if (valueName == "Alg")
                    {
                        entryAlg = true;
                    }
                }
                
                Print("Registry data value exists", entryData);
                Print("Registry encryption algorithm value exists", entryAlg);

                // The wrapper returns null when the write time cannot be read, and the else branch
                // logs that case.
                var regKeyWriteTimeUtc = WinWrapper.GetRegistryHklmLastWriteTimeUtc(regKey);

                if (regKeyWriteTimeUtc != null)
                {
                    var localTime = regKeyWriteTimeUtc.Value.ToLocalTime();
                    var utcTime = regKeyWriteTimeUtc.Value;
                    
                    PrintFormat("Last SW Key Write Time - Local Time: {0}, UTC: {1}", localTime, utcTime);
                }
                else
                {
                    Print("Unable to get last write time for SW Key");
                }

                var rules = GetAccessRules(regKey);

                foreach (RegistryAccessRule rule in rules)
                {
                    var identity = rule.IdentityReference.Value;

                    var message = string.Format("Identity: [{0}], Rights: [{1}], Access: [{2}]", identity, rule.RegistryRights, rule.AccessControlType);
                    
                    Print("Registry SW root - Privilege", message);
                }
            }
        }

        /// <summary>
        /// GetSwKey without an argument opens the key read-only.
        /// </summary>
        internal static RegistryKey GetSwKey()
        {
            return GetSwKey(false);
        }
        
        /// <summary>
        /// The parent key is disposed when the using block ends. The child key stays open, so the
        /// caller owns it and must close it. The method returns null if either the parent or the
        /// child is missing.
        /// </summary>
        internal static RegistryKey GetSwKey(bool writable)
        {
            var prefix = RegistryUtil.GetInstance().GetPrefix(RegistryUtil.Region.Ancilliary);
            var suffix = RegistryUtil.GetInstance().GetSuffix(RegistryUtil.Region.Ancilliary);
            
            using (var parentKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(prefix))
            {
                // The null-conditional call turns a missing parent into a null result rather than
                // an exception.
                var regKey = parentKey?.OpenSubKey(suffix, writable);
                return regKey;
            }
        }

        /// <summary>
        /// The rule list includes explicit and inherited rules, with identities resolved to
        /// NTAccount names, copied into a typed list for callers to filter.
        /// </summary>
        internal static List<RegistryAccessRule> GetAccessRules(RegistryKey regKey)
        {
            var acl = regKey.GetAccessControl(AccessControlSections.Access);
            var rules = acl.GetAccessRules(includeExplicit: true, includeInherited: true, typeof(NTAccount));

            var rulesList = new List<RegistryAccessRule>();

            foreach (RegistryAccessRule rule in rules)
            {
                rulesList.Add(rule);
            }

            return rulesList;
        }

        /// <summary>
        /// GetPrintableKeyName cuts the full key name at the first occurrence of the suffix, then
        /// replaces every occurrence with SWRoot. For example, with suffix "K" and name
        /// "HKEY_LOCAL_MACHINE\P\K", the result is "SWRoot". When the suffix does not occur, the
        /// name is returned unchanged.
        /// </summary>
        internal static string GetPrintableKeyName(RegistryKey regKey)
        {
            var oldRootName = RegistryUtil.GetInstance().GetSuffix(RegistryUtil.Region.Ancilliary);
            var fullRegKeyName = regKey.Name;
            var swRootIndex = fullRegKeyName.IndexOf(oldRootName);
            if (swRootIndex >= 0)
            {
                fullRegKeyName = fullRegKeyName.Substring(swRootIndex);
                fullRegKeyName = fullRegKeyName.Replace(oldRootName, NewRootName);
            }
            return fullRegKeyName;
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 7.
        /// </summary>
        public int Order { get; set; } = 7;
    }
}
