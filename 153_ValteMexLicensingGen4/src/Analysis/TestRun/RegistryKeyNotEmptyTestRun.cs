/*
 * Checks that the software registry key exists and holds at least one value or sub key. It reads
 * no earlier results, so it runs regardless of the other tests. A missing key, an empty key or an
 * exception gives Failure.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal  class RegistryKeyNotEmptyTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "RegistryKeyNotEmptyTestRun";

        public override string TestName => "Registry key not empty";

        /// <summary>
        /// Verifies that registry key exists and contains at least one value or sub key
        /// </summary>
        /// <param name="previousResults">No dependency for this test</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            // Every path below assigns result, so this starting value is never returned unchanged.
            var result = TestRunResult.Success;
            try
            {
                var key = RegistryTask.GetSwKey();
                if (key == null)
                {
                    Log.Warn("Registry key does not exists");
                    result = TestRunResult.Failure;
                }
                else
                {
                    var valueNames = key.GetValueNames();
                    var subKeyNames = key.GetSubKeyNames();
                    // Either list suffices: a key with no values but one sub key counts as not
                    // empty, and the sub keys are not inspected further.
                    if ((valueNames != null && valueNames.Length > 0) || (subKeyNames != null && subKeyNames.Length > 0))
                    {
                        result = TestRunResult.Success;
                    }
                    else
                    {
                        result = TestRunResult.Failure;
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

        public  int Order { get; set; } = 9;
    }
}
