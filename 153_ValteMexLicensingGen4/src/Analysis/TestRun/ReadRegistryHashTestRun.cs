/*
 * Logs the binary Data value of the software registry key as hex, as a test gated on
 * OpenRegistryKeyTestRun. The prerequisite is looked up in the earlier results, and if it is
 * absent or not Success the test returns NotExecuted without touching the registry. Otherwise the
 * result is Success only when Data is a non-empty byte array. It is Failure when the key is
 * missing, when the value is absent, of another type or empty, or when any step throws.
 */
using System;
using System.Collections.Generic;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal  class ReadRegistryHashTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "ReadRegistryHashTestRun";

        public override string TestName => "Read registry Data value";

        /// <summary>
        /// Reads binary "Data" value of registry key and prints it to log
        ///     - in case value does not exist or is empty - Failure
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in OpenRegistryKeyTestRun</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var prereq = previousResults.GetResult("OpenRegistryKeyTestRun");
            // A missing entry gives a null result, and the lifted comparison also treats null as
            // not Success.
            if (!prereq.HasValue || prereq != TestRunResult.Success)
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
                    const string valueName = "Data";
                    var value = key.GetValue(valueName);
                    // For example, a string Data value or a zero-length binary value both fall to
                    // the Failure branch; only a byte[] with at least one byte passes.
                    if (value != null && value is byte[] && ((byte[])value).Length > 0)
                    {
                        var bin = (byte[])value;
                        Log.DebugFormat("Value '{0}' is binary - length: {1}", valueName, bin.Length);
                        var hexString = LicenseStoreHelper.GetByteArrayString(bin);
                        Log.DebugFormat("Value '{0}' = {1}", valueName, hexString);
                        result = TestRunResult.Success;
                    }
                    else
                    {
                        Print("Registry value does not exists or is empty");
                        result = TestRunResult.Failure;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, such as registry access being denied, is logged and reported as
                // Failure.
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        public  int Order { get; set; } = 10;
    }
}
