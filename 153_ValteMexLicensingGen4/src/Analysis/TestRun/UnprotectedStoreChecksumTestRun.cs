using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    /// <summary>
    /// Unprotects the store file and logs a SHA1 of the plain bytes. It fails if the file cannot be
    /// read or unprotected.
    /// </summary>
    internal  class UnprotectedStoreChecksumTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "UnprotectedStoreChecksumTestRun";

        public override string TestName => "Unprotected checksum";

        /// <summary>
        /// This test is for investigating integrity of file as it is in Disk unprotected / decrypted
        /// It tries to open file as byte[] and unprotect it, create SHA1 checksum of unprotected byte[] and prints it to log
        /// If this test fails, it can be due to unsuccessful opening of file
        ///     or corruption of license or unprotecting itself
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in ReadStoreFileTestRun</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var prereq = previousResults.GetResult("ReadStoreFileTestRun");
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
                // When this fails and the protected checksum test passes, the file bytes are
                // readable and the problem lies in unprotecting them.
                byte[] bytesUnprotected = LicenseDataProtectorFactory.Create().Unprotect(bytes);
                byte[] checksum = SHA1.Create().ComputeHash(bytesUnprotected);
                Log.DebugFormat("Unprotected license store checksum: {0}", BitConverter.ToString(checksum));
                result = TestRunResult.Success;
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        public  int Order { get; set; } = 5;
    }
}
