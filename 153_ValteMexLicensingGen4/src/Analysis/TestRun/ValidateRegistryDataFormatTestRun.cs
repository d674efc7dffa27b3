/*
 * Checks the type, not the content, of the Alg and Data values in the software registry key, and
 * runs only after OpenRegistryKeyTestRun succeeded. The value names are scanned once: each of the
 * two names sets its own flag to whether its kind is Binary, and all other names are ignored.
 * Success requires both flags. A missing key, a missing or non-binary value, or an exception gives
 * Failure, and a missing or failed prerequisite gives NotExecuted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal  class ValidateRegistryDataFormatTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "ValidateRegistryDataFormatTestRun";

        public override string TestName => "Validate registry data format";

        // if key does not exists, return Failure
        // if values "Alg" and "Data" both exist and are binary, return Success, otherwise Failure

        /// <summary>
        /// Only kinds of registry values are checked in this test, not their content
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in OpenRegistryKeyTestRun</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var prereq = previousResults.GetResult("OpenRegistryKeyTestRun");
            if (!prereq.HasValue || prereq.Value != TestRunResult.Success)
            {
                Log.Warn("Not executing because prerequisite was not successfull");
                return TestRunResult.NotExecuted;
            }

            var result = TestRunResult.NotExecuted;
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
                    // Both flags start false, so a value that is never listed counts as invalid,
                    // just like one of the wrong kind.
                    bool hasAlg = false;
                    bool hasData = false;

                    Log.Debug("Checking registry key values");
                    foreach (var name in key.GetValueNames())
                    {
                        // The kind is read for every listed name even though only two names are
                        // used, so an error on any value ends the test in Failure through the
                        // catch.
                        var valueKind = key.GetValueKind(name);
                        if (name == "Alg")
                        {
                            hasAlg = valueKind == RegistryValueKind.Binary;
                            Log.DebugFormat("Check of value {0}: {1}, valueKind: {2}", name, hasAlg, valueKind);
                        }
                        else if (name == "Data")
                        {
                            hasData = valueKind == RegistryValueKind.Binary;
                            Log.DebugFormat("Check of value {0}: {1}, valueKind: {2}", name, hasData, valueKind);
                        }
                    }

                    // For example, Alg as Binary with Data as String gives hasAlg true and hasData
                    // false, and thus Failure.
                    if (hasAlg && hasData)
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

        public  int Order { get; set; } = 15;
    }
}
