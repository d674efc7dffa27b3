using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    /// <summary>
    /// Logs a SHA1 of the raw, still protected file bytes so they can be compared with other runs.
    /// It runs only after ReadStoreFileTestRun has succeeded.
    /// </summary>
    internal  class ProtectedStoreChecksumTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "ProtectedStoreChecksumTestRun";

        public override string TestName => "Protected checksum";

        /// <summary>
        /// This test is for investigating integrity of file as it is in Disk
        /// It tries to open protected file as byte[] and create SHA1 checksum of it and prints it to log
        /// If this test fails, it can be due to unsuccessful opening of file for reading
        /// or corruption of license
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in ReadStoreFileTestRun</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var prereq = previousResults.GetResult("ReadStoreFileTestRun");
            // A missing entry in previousResults counts as not executed, the same as a failed
            // prerequisite, so order matters: this test needs ReadStoreFileTestRun (order 3) to
            // have run first.
            if (!prereq.HasValue || prereq.Value != TestRunResult.Success)
            {
                Log.Warn("Not executing because prerequisite was not successfull");
                return TestRunResult.NotExecuted;
            }

            var result = TestRunResult.NotExecuted;
            string path = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                // The file is read again here rather than reused from the earlier test, so a
                // change in between gives a checksum of the current content.
                byte[] bytes = File.ReadAllBytes(path);
                byte[] checksum = SHA1.Create().ComputeHash(bytes);
                Log.DebugFormat("Protected license store checksum: {0}", BitConverter.ToString(checksum));
                result = TestRunResult.Success;
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        public  int Order { get; set; } = 4;
    }
}
