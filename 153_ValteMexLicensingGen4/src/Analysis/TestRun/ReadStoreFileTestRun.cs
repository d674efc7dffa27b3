using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    /// <summary>
    /// Reads the raw file and requires at least one byte. The checksum tests depend on its Id, so
    /// an empty store skips both of them.
    /// </summary>
    internal  class ReadStoreFileTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "ReadStoreFileTestRun";

        public override string TestName => "Read store file";

        /// <summary>
        /// This test is for investigating content of license store file
        /// It tries to open file file as byte[] and verify file size
        /// it does not try to unprotect it or add any more logic to it
        /// If this test fails, it can be due to unsuccessful writng to file or corruption of license
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in OpenStoreFileTestRun</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var prereq = previousResults.GetResult("OpenStoreFileTestRun");
            if (!prereq.HasValue || prereq.Value != TestRunResult.Success)
            {
                Log.Warn("Not executing because prerequisite was not successfull");
                return TestRunResult.NotExecuted;
            }

            var result = TestRunResult.NotExecuted;
            string path = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                byte[] bytes = File.ReadAllBytes(path);
                Log.DebugFormat("Read license store successfull - {0} bytes", bytes.Length);
                // A zero-length file reads without error but is still treated as Failure, because
                // an empty store can hold no license.
                if (bytes.Length == 0)
                {
                    Print("License store is empty");
                    result = TestRunResult.Failure;
                }
                else
                {
                    result = TestRunResult.Success;
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        public  int Order { get; set; } = 3;
    }
}
