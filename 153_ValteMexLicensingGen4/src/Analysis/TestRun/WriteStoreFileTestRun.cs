/*
 * Tests write access to the license store file without depending on earlier results. An existing
 * file is read and written back with the same bytes. A missing file is created with three test
 * bytes and deleted again, so the disk ends as it started. Any exception gives Failure, and
 * otherwise the result is Success.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal  class WriteStoreFileTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;
        public string Id => "WriteStoreFileTestRun";

        public override string TestName => "Write store file";

        /// <summary>
        /// Write test is similar to read, only writes back bytes as they were when reading
        /// </summary>
        /// <param name="previousResults">Dependency on Write permissions, no dependency on test results</param>
        /// <returns></returns>
        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            var result = TestRunResult.NotExecuted;
            string path = LicenseStoreTask.LicenseStoreFileName;
            var fi = new FileInfo(path);
            var testBytes = new byte[] {1, 2, 3};
            
            // existing file case
            bool fileExists = fi.Exists;
            try
            {
                if (fileExists)
                {
                    // read license store file
                    byte[] bytes = File.ReadAllBytes(path);
                    Log.InfoFormat("Read license store successfull - {0} bytes", bytes.Length);


                    // Writing back the exact bytes just read tests the permission while leaving
                    // the content unchanged; an error in either step goes to the outer catch.
                    File.WriteAllBytes(path, bytes);
                    Log.InfoFormat("Write license store successfull - {0} bytes", bytes.Length);

                    result = TestRunResult.Success;
                }
                else
                {
                    try
                    {
                        Print("License store file does not exists, creating temporary file for test");
                        File.WriteAllBytes(path, testBytes);
                        PrintFormat("Write license store successfull - {0} bytes", testBytes.Length);
                        // The temporary file is removed right after the write, so a Success here
                        // leaves no store file behind.
                        fi.Delete();
                        Print("Temporary license store removed successfully");
                        result = TestRunResult.Success;
                    }
                    catch (Exception e)
                    {
                        // Failure is set before cleanup, and a failed cleanup delete is only
                        // logged, so the result stays Failure either way.
                        result = TestRunResult.Failure;
                        Log.Error("Exception occurred during write test to new file", e);
                        try
                        {
                            if (fi.Exists)
                            {
                                fi.Delete();
                            }
                        }
                        catch (Exception deleteException)
                        {
                            Log.Error("Exception occurred when trying to delete test file", deleteException);
                        }       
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

        public  int Order { get; set; } = 12;
    }
}
