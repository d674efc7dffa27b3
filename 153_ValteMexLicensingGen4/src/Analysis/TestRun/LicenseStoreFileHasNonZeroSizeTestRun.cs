/*
 * Succeeds only when the license store file both exists and has a length above zero, so an empty
 * file is caught before later tests try to read it. It checks existence itself instead of reading
 * the existence test's result.
 */
using System;
using System.Collections.Generic;
using System.IO;

using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class LicenseStoreFileHasNonZeroSizeTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(LicenseStoreFileHasNonZeroSizeTestRun);

        public int Order { get; set; } = 1;

        public override string TestName
        {
            get
            {
                return "License store size greater than 0";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            TestRunResult result = TestRunResult.NotExecuted;
            var fileName = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                // Checking existence first avoids the FileNotFoundException that FileInfo.Length
                // throws for a missing file, so a missing file is a plain Failure with no error
                // logged.
                bool fileExists = File.Exists(fileName);
                bool fileHasNonZeroLength = false;
                if (fileExists)
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    fileHasNonZeroLength = fileInfo.Length != 0;
                }

                if (fileExists && fileHasNonZeroLength)
                {
                    result = TestRunResult.Success;
                }
                else
                {
                    // Unlike the existence test, nothing is printed here; a missing file and an
                    // empty file give the same Failure.
                    result = TestRunResult.Failure;
                }
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred during test", ex);
                result = TestRunResult.Failure;
            }

            return result;
        }
    }
}
