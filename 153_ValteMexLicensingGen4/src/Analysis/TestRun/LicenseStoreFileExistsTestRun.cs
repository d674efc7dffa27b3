/*
 * Reports whether the license store file exists at the path given by LicenseStoreTask.
 */
using System;
using System.Collections.Generic;
using System.IO;


using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class LicenseStoreFileExistsTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(LicenseStoreFileExistsTestRun);

        /// <summary>
        /// Left at the default 0, so it sorts ahead of every test run with a higher Order.
        /// </summary>
        public int Order { get; set; }

        public override string TestName
        {
            get
            {
                return "License store Exists";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            TestRunResult result = TestRunResult.NotExecuted;
            var fileName = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                // File.Exists returns false rather than throwing for an invalid or inaccessible
                // path, so permission problems also show up here as a plain Failure.
                if (File.Exists(fileName))
                {
                    result = TestRunResult.Success;
                }
                else
                {
                    Print("License file not found");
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
