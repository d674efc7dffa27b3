using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    /// <summary>
    /// Checks only that the store file exists and can be opened for reading. Its Id is the
    /// prerequisite key that ReadStoreFileTestRun looks up, so the two strings must stay in step.
    /// </summary>
    internal  class OpenStoreFileTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "OpenStoreFileTestRun";

        public override string TestName => "Open store file";

        /// <summary>
        /// Tries to open license store file
        /// Requires disc reading permissions
        /// </summary>
        /// <param name="previousResults">PreviousResults are not taken into account in this case</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var result = TestRunResult.NotExecuted;
            string path = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                // in this test, it is verified that file exists and can be opened
                if (!File.Exists(path))
                {
                    Log.Warn("License store file does not exists");
                    result = TestRunResult.Failure;
                }
                else
                {
                    // The stream is opened and disposed at once; nothing is read. Opening is the
                    // whole test, so a locked or access-denied file lands in the catch as Failure.
                    using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
                    {
                        result = TestRunResult.Success;
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        public  int Order { get; set; } = 2;
    }
}
