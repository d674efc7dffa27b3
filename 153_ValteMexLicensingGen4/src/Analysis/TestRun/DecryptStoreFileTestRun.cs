/*
 * Checks that the license store file can be decrypted and used, once the open test has passed. It
 * reads the file, removes its data protection and parses the result as XML. It then checks that a
 * default symmetric algorithm name is configured and initializes the primary store. The license
 * listing test calls the same helper again before fetching licenses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class DecryptStoreFileTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(DecryptStoreFileTestRun);

        /// <summary>
        /// Must run after OpenStoreFileTestRun, whose result it reads, so this Order has to stay
        /// higher than that test's.
        /// </summary>
        public int Order { get; set; } = 6;

        public override string TestName
        {
            get
            {
                return "Decrypt store file";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            // Only Success counts; a Failure or NotExecuted prerequisite makes this test report
            // NotExecuted, not Failure.
            bool initialized = previousResults.GetResult(nameof(OpenStoreFileTestRun)) == TestRunResult.Success;
            if (!initialized)
            {
                Log.Warn("Not executing because prerequisite was not successfull");
                return TestRunResult.NotExecuted;
            }

            TestRunResult result = TestRunResult.NotExecuted;
            var fileName = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                Log.Debug("Loading store document loaded");
                XmlDocument _;
                if (TryLoadAndDecryptStore(fileName, Log, out _))
                {
                    result = TestRunResult.Success;
                }
                else
                {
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

        /// <summary>
        /// Returns false only for an empty algorithm name or a store that does not initialize;
        /// read, unprotect and XML parse errors are thrown to the caller, and Run turns them into
        /// Failure.
        /// </summary>
        internal static bool TryLoadAndDecryptStore(string fileName, Log log, out XmlDocument storeDoc)
        {
            byte[] encryptedData = File.ReadAllBytes(fileName);

            byte[] decryptedData = LicenseDataProtectorFactory.Create().Unprotect(encryptedData);
            using (MemoryStream memoryStream = new MemoryStream(decryptedData))
            {
                // storeDoc is assigned only after the bytes were read and unprotected; if either
                // step throws, the caller gets the exception instead of a document.
                storeDoc = new XmlDocument();
                storeDoc.Load(memoryStream);
            }

            log.Debug("Loading encryption algorithm");
            string algorithmName = AncillaryStoreFactory.Store.DefaultSymmetricAlgorithm;
            if (string.IsNullOrEmpty(algorithmName))
            {
                log.Warn("Unable to load encryption algorithm)");
                return false;
            }

            log.Debug("Decrypting store document");
            // The using block disposes the store whichever way Initialize returns.
            using (FilePrimaryStore store = new FilePrimaryStore())
            {
                if (store.Initialize())
                {
                    return true;
                }

                log.Warn("Unable to load store document");
                return false;
            }
        }
    }
}
