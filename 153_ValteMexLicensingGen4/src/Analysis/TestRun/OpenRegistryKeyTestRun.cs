/*
 * Succeeds when RegistryTask.GetSwKey returns a key, and fails when it returns null or throws; no
 * earlier result is consulted.
 */
using System;
using System.Collections.Generic;


using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class OpenRegistryKeyTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        /// <summary>
        /// Order 7 places it after the store-file tests up to decryption (6), none of which it
        /// depends on.
        /// </summary>
        public int Order { get; set; } = 7;

        public string Id => nameof(OpenRegistryKeyTestRun);

        public override string TestName
        {
            get
            {
                return "Open registry key";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            TestRunResult result = TestRunResult.NotExecuted;
            try
            {
                var swKey = RegistryTask.GetSwKey();
                // A null key is logged as a warning and reported as Failure, the same outcome an
                // exception gets in the catch below.
                if (swKey == null)
                {
                    Log.Warn("Registry key does not exists");
                    result = TestRunResult.Failure;
                }
                else
                {
                    result = TestRunResult.Success;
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
