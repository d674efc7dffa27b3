using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    /// <summary>
    /// Dumps the whole key tree to the log. Its Id is the same string as ReadRegistryHashTestRun's,
    /// so any lookup by Id cannot tell the two results apart.
    /// </summary>
    internal  class ReadRegistryKeyTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "ReadRegistryHashTestRun";

        public override string TestName => "Read registry key";

        /// <summary>
        /// If test for registry key exists result in success, this test should pass as well
        /// </summary>
        /// <param name="previousResults">Test has dependency on Successfull result in *OpenRegistryKeyTestRun* (not ReadRegistryHashTestRun!)</param>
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
                var swKey = RegistryTask.GetSwKey();
                if (swKey == null)
                {
                    Log.Warn("Registry key does not exists");
                    result = TestRunResult.Failure;
                }
                else
                {
                    // go through the tree - values in that and all sub keys
                    ReadKeyValues(swKey);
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

        // this method will recursivelly go through all keys and sub keys under "regKey" parent key node
        private void ReadKeyValues(RegistryKey regKey)
        {
            // read precise "last write time" of specified key
            try
            {
                // A failure to get the last write time is only logged. The values and sub keys are
                // still read, and the test result does not change.
                var lastWriteTime = WinWrapper.GetRegistryHklmLastWriteTimeUtc(regKey);
                if (lastWriteTime != null && lastWriteTime.HasValue)
                {
                    var utcTime = lastWriteTime.Value;
                    var localTimeConverted = lastWriteTime.Value.ToLocalTime();
                    Log.DebugFormat("Last Write Time - key {0} - Local Time: {1}, UTC: {2}", RegistryTask.GetPrintableKeyName(regKey), localTimeConverted, utcTime);
                }
                else
                {
                    Log.WarnFormat("Unable to get last write time for key {0}", RegistryTask.GetPrintableKeyName(regKey));
                }
            }
            catch (Exception e)
            {
                // Log it, but don't change result of test
                Log.Error("Exception when trying to obtain last write time for key " + RegistryTask.GetPrintableKeyName(regKey), e);
            }

            // read all values in current key
            foreach (var name in regKey.GetValueNames())
            {
                Log.DebugFormat("Reading value {0}", name);
                var val = regKey.GetValue(name);
                // Binary values are turned into a hex string before logging, so the log shows the
                // bytes rather than just the array's type name. Other kinds are logged as they
                // are.
                if (val != null && val is byte[])
                {
                    var bin = (byte[])val;
                    Log.DebugFormat("Value {0} is binary - length: {1}", name, bin.Length);
                    var hexString = LicenseStoreHelper.GetByteArrayString(bin);
                    val = hexString;
                }
                Log.DebugFormat("Value {0} = {1}", name, val);
            }

            // continue with sub-keys
            foreach (var keyName in regKey.GetSubKeyNames())
            {
                Log.InfoFormat("Opening sub key {0}", keyName);
                // Sub keys are opened read-only and never closed. If a sub key cannot be opened,
                // the recursive call throws and the whole test becomes Failure.
                RegistryKey subKey = regKey.OpenSubKey(keyName);
                ReadKeyValues(subKey);
            }
        }

        public  int Order { get; set; } = 8;
    }
}
