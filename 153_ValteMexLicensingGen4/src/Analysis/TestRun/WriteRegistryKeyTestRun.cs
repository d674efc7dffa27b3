/*
 * Tests write access to the software registry key by rewriting every value in it and its sub keys
 * with the value's own data and kind. When the key is missing, it is created under its parent
 * prefix for the test and deleted afterwards. When a key has no values, a three-byte WriteTest
 * value is set and then removed. The test depends on no earlier results. Success means every value
 * in the tree was rewritten; a failed value, a failure to open or create keys, or any other
 * exception gives Failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal  class WriteRegistryKeyTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "WriteRegistryKeyTestRun";

        public override string TestName => "Write registry key";

        /// <summary>
        /// Write test is similar to read, only writes values back even if they are the same
        /// If key has no values, a temporary test value is written and removed
        /// </summary>
        /// <param name="previousResults">No dependency for this test</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var result = TestRunResult.NotExecuted;
            try
            {
                // This key receives SetValue calls, so it must be opened for writing; a null
                // result means the key does not exist.
                var swKey = RegistryTask.GetSwKey(true);
                var swKeyExistedBefore = swKey != null;

                RegistryKey parentKey = null;
                if (!swKeyExistedBefore)
                {
                    Log.Warn("Registry key does not exists, creating it temporarily");
                    // If the parent prefix key cannot be opened, parentKey is null and the
                    // CreateSubKey call throws, which the outer catch reports as Failure.
                    parentKey = Registry.LocalMachine.OpenSubKey(RegistryUtil.GetInstance(null)
                        .GetPrefix(RegistryUtil.Region.Ancilliary), true);
                    swKey = parentKey.CreateSubKey(RegistryUtil.GetInstance(null)
                        .GetSuffix(RegistryUtil.Region.Ancilliary));
                }

                try
                {
                    var success = ReadWriteKeyValues(swKey);
                    if (success)
                    {
                        result = TestRunResult.Success;
                    }
                    else
                    {
                        result = TestRunResult.Failure;
                    }
                }
                finally
                {
                    // The key is closed before deletion is tried. Removal only happens for a key
                    // this run created, and a failed delete is logged without changing the result.
                    swKey?.Close();
                    // delete at end in case of failure
                    if (!swKeyExistedBefore && parentKey != null)
                    {
                        try
                        {
                            parentKey.DeleteSubKey(RegistryUtil.GetInstance(null)
                                .GetSuffix(RegistryUtil.Region.Ancilliary));
                        }
                        catch (Exception e)
                        {
                            Log.Error("Unable to remove SW key (temporarily created previously)", e);
                        }

                    }
                    parentKey?.Close();
                }

                
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred during test", e);
                result = TestRunResult.Failure;
            }
            return result;
        }

        
        // this method will recursively read and write back all values in "regKey" and its sub keys
        private bool ReadWriteKeyValues(RegistryKey regKey)
        {
            // A failure on a single value clears this flag, but the walk continues, so one bad
            // value still lets the rest of the tree be tried.
            bool success = true;
            try
            {
                var lastWriteTime = WinWrapper.GetRegistryHklmLastWriteTimeUtc(regKey);
                if (lastWriteTime != null && lastWriteTime.HasValue)
                {
                    var utcTime = lastWriteTime.Value;
                    var localTimeConverted = lastWriteTime.Value.ToLocalTime();
                    Log.DebugFormat("Last Write Time - key {0} - Local Time: {1}, UTC: {2}", RegistryTask.GetPrintableKeyName(regKey), localTimeConverted, utcTime);
                }
                else
                {
                    Log.DebugFormat("Unable to get last write time for key {0}", RegistryTask.GetPrintableKeyName(regKey));
                }
            }
            catch (Exception e)
            {
                // Problems reading the last write time are only logged and never affect the
                // result.
                Log.Error("Exception when trying to obtain last write time for key " + RegistryTask.GetPrintableKeyName(regKey), e);
            }

            var valueNames = regKey.GetValueNames();
            // The WriteTest value is not wrapped in a try here, so an error writing or deleting it
            // propagates out of the recursion to Run and yields Failure.
            if (valueNames.Length == 0)
            {
                PrintFormat("There are no values in key {0}, testing write with test value name", RegistryTask.GetPrintableKeyName(regKey));
                regKey.SetValue("WriteTest", new byte[]{ 1,2,3});
                Print("Removing test value");
                regKey.DeleteValue("WriteTest");
            }
            else
            {
                foreach (var name in valueNames)
                {
                    try
                    {
                        Log.DebugFormat("Reading value {0}", name);
                        var val = regKey.GetValue(name);
                        var valKind = regKey.GetValueKind(name);
                        Log.DebugFormat("Saving value {0}", name);
                        // Writing back with the kind read just before keeps the value's registry
                        // type.
                        regKey.SetValue(name, val, valKind);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Exception occurred when trying to read/write value " + name, e);
                        success = false;
                    }

                }
            }
            

            foreach (var keyName in regKey.GetSubKeyNames())
            {
                Log.DebugFormat("Opening sub key {0}", keyName);
                // Sub keys are opened writable and closed after their recursive pass. The result
                // stays true only if every sub tree returned true, so true, false and true combine
                // to false.
                RegistryKey subKey = regKey.OpenSubKey(keyName, true);
                var subKeysRes = ReadWriteKeyValues(subKey);
                subKey.Close();
                success &= subKeysRes;
            }
            return success;
        }

        public  int Order { get; set; } = 13;
    }
}
