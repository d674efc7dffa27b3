/*
 * Diagnostic task that reports on the license store file. It logs where the file is and whether it
 * exists. When the file exists, it also logs its size, its creation, access and write times in
 * local time and UTC, and every access rule on it. The static path property and the rule helper
 * are also used by the repair actions and the user tasks. The task always reports an informative
 * result.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class LicenseStoreTask : TaskBase, IDiagnosticTask
    {
        /// <summary>
        /// This caches the store path for the whole process. It is set on first access to
        /// LicenseStoreFileName and never reset.
        /// </summary>
        private static string _path;
        
        public string Name => TaskName;
        public string Id => "LicenseStoreTask";
        public override string TaskName => "License Store Task";

        /// <summary>
        /// The path comes from FilePrimaryStore once and is then reused. Passing
        /// makeSureFolderExists false means that reading the path does not create the folder.
        /// </summary>
        internal static string LicenseStoreFileName
        {
            get
            {
                if (_path == null)
                {
                    using (var store = new FilePrimaryStore())
                    {
                        _path = store.GetFilePath(makeSureFolderExists: false);
                    }
                }
                return _path;
            }
        }

        internal override void Run()
        {
            var directory = Path.GetDirectoryName(LicenseStoreFileName);
            // A missing directory is only reported. Run still goes on to check for the file.
            if (!Directory.Exists(directory))
            {
                PrintFormat("ValteMex common appdata directory does not exist. [{0}]", directory);
            }

            var fileInfo = new FileInfo(LicenseStoreFileName);
            Print("License store location", fileInfo.FullName);
            
            var licenseStoreExists = File.Exists(fileInfo.FullName);
            Print("License store exists", licenseStoreExists);

            // Size, times and ACL are read only when the file exists. FileInfo.Length throws
            // FileNotFoundException for a missing file.
            if (licenseStoreExists)
            {
                Print("License store size (bytes)", fileInfo.Length);
                Print("License store - Creation Time", fileInfo.CreationTime);
                Print("License store - Creation Time UTC", fileInfo.CreationTimeUtc);
                Print("License store - Last access time", fileInfo.LastAccessTime);
                Print("License store - Last access time UTC", fileInfo.LastAccessTimeUtc);
                Print("License store - Last write time", fileInfo.LastWriteTime);
                Print("License store - Last write time UTC", fileInfo.LastWriteTimeUtc);
                
                CheckPrivileges(fileInfo);
            }
        }

        /// <summary>
        /// The rule list includes both explicit and inherited rules. Identities are resolved to
        /// NTAccount names, and the rules are copied from the untyped AuthorizationRuleCollection
        /// into a typed list.
        /// </summary>
        internal static List<FileSystemAccessRule> GetFileAccessRules(FileInfo fileInfo)
        {
            var acl = fileInfo.GetAccessControl(AccessControlSections.Access);
            var rules = acl.GetAccessRules(includeExplicit: true, includeInherited: true, typeof(NTAccount));

            var rulesList = new List<FileSystemAccessRule>();

            foreach (FileSystemAccessRule rule in rules)
            {
                rulesList.Add(rule);
            }

            return rulesList;
        }

        /// <summary>
        /// CheckPrivileges logs one line per rule, giving the account name, the rights and whether
        /// access is allowed or denied.
        /// </summary>
        private void CheckPrivileges(FileInfo fileInfo)
        {
            var rules = GetFileAccessRules(fileInfo);
            
            foreach (FileSystemAccessRule rule in rules)
            {
                var identity = rule.IdentityReference.Value;

                var message = string.Format("Identity: [{0}], Rights: [{1}], Access: [{2}]", identity, rule.FileSystemRights, rule.AccessControlType);
                
                Print("License store - Privilege", message);
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 6.
        /// </summary>
        public int Order { get; set; } = 6;
    }
}
