/*
 * Prints the free space of the drive that holds the license store file, as an informative
 * diagnostic that ignores earlier results.
 */
using System.Collections.Generic;
using System.IO;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal  class DriveTask : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "DriveTask";

        public override string TaskName => "Drive Task";

        internal override void Run()
        {
            // get partition of license store
            var fi = new FileInfo(LicenseStoreTask.LicenseStoreFileName);
            // The store path is reduced to its root, so a store under C:\ queries the C:\ volume.
            var driveInfo = new DriveInfo(fi.Directory.Root.ToString());
            Print("Drive free space (bytes)", driveInfo.AvailableFreeSpace);
        }

        /// <summary>
        /// There is no try block, so a failing path or drive lookup throws to the caller instead of
        /// returning a result.
        /// </summary>
        public TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;
        }
        public int Order { get; set; } = 4;

    }
}
