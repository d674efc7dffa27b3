/*
 * Diagnostic task that logs whether the user passes Utility.IsAnAdministrator and whether the
 * license store file exists. Exceptions from resolving the store path or building the FileInfo are
 * logged, not rethrown. The task always reports an informative result.
 */
using System;
using System.IO;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal class UserTaskLinux : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "UserTaskLinux";
        public override string TaskName => "User Task Linux";

        internal override void Run()
        {
            // The administrator check is labelled as root in this task's output.
            var isAdmin = Utility.IsAnAdministrator();
            Print("User is root", isAdmin);

            try
            {
                // The first read of LicenseStoreFileName may construct a FilePrimaryStore, so the
                // path lookup is inside the try as well.
                var fileInfo = new FileInfo(LicenseStoreTask.LicenseStoreFileName);

                Print("License store file exists", fileInfo.Exists);
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred when trying to check file privileges", e);
            }
        }

        public TestRunResult Run(System.Collections.Generic.Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }

        /// <summary>
        /// Order is 5, the same value UserTaskWindows uses.
        /// </summary>
        public int Order { get; set; } = 5;
    }
}
