/*
 * Checks that the license store file matches the hash kept in the ancillary store. It reads the
 * whole file, computes its SHA-1 digest and compares that byte for byte with the stored StoreHash.
 * It does not consult earlier results, so it also reports on a file that other tests already
 * flagged. A missing file, a missing stored hash, a mismatch or any exception gives Failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class CompareHashesTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(CompareHashesTestRun);

        /// <summary>
        /// Order 11 puts it after the decrypt (6) and open registry key (7) runs of the test
        /// package.
        /// </summary>
        public int Order { get; set; } = 11;

        public override string TestName
        {
            get
            {
                return "Compare data bytes";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            TestRunResult result = TestRunResult.NotExecuted;
            var fileName = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                if (!File.Exists(fileName))
                {
                    Print("License store file does not exist");
                    result = TestRunResult.Failure;
                    return result;
                }
                Log.Info("Loading store document loaded");

                byte[] fileHash;
                byte[] fileBytes = File.ReadAllBytes(fileName);
                // SHA-1 always yields 20 bytes, so the length logged below is 20 whatever the file
                // size.
                using (SHA1 sha = SHA1.Create())
                {
                    fileHash = sha.ComputeHash(fileBytes);
                }

                Log.DebugFormat("Store data bytes length: {0} ", fileHash.Length);
                Log.DebugFormat("Store data bytes: {0} ", LicenseStoreHelper.GetByteArrayString(fileHash));

                Log.DebugFormat("Loading Data from registry");
                // A null value means no hash is recorded, which is reported as Failure without any
                // comparison.
                byte[] registryHash = AncillaryStoreFactory.Store.StoreHash;
                if (registryHash == null)
                {
                    Print("'Data' value not found in registry");
                    result = TestRunResult.Failure;
                }
                else
                {
                    Log.DebugFormat("rData length: {0}", registryHash.Length);
                    Log.DebugFormat("rData : {0} ", LicenseStoreHelper.GetByteArrayString(registryHash));

                    Log.DebugFormat("Comparing file data bytes with registry data");
                    // SequenceEqual also compares lengths, so a stored value of any length other
                    // than 20 bytes never matches.
                    if (registryHash.SequenceEqual(fileHash))
                    {
                        result = TestRunResult.Success;
                    }
                    else
                    {
                        Log.Warn("File data bytes do not match with registry data");
                        result = TestRunResult.Failure;
                    }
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
