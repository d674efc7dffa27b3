/*
 * Reports which symmetric algorithm new license stores use. It prints the configured default from
 * the ancillary store when that is set, and otherwise the algorithm a fresh primary file store
 * would choose. The outcome is always Informative, and earlier results are not read.
 */
using System.Collections.Generic;
using System.Text.Json;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Analysis.Tasks
{
    internal  class EncryptionTask : TaskBase, IDiagnosticTask
    {
        public string Name => TaskName;
        public string Id => "EncryptionTask";

        public override string TaskName => "Encryption Task";

        internal override void Run()
        {
            // this tries to determine preferred / recommended algorithm, when registry value is not present
            string alg = AncillaryStoreFactory.Store.DefaultSymmetricAlgorithm;
            if (string.IsNullOrEmpty(alg))
            {
                Print("Registry record for default algorithm not found or invalid");
                Print("Checking what algorithm would be selected for new store...");
                // The temporary store only serves to ask for fresh symmetric details and is
                // disposed right after; when no details come back, the ?. operator passes null as
                // the algorithm argument.
                using (FilePrimaryStore store = new FilePrimaryStore())
                {
                    AncillaryEncData details = store.GetFreshSymmetricDetails();
                    PrintFormat("Chosen algorithm: {0}", details?.Algorithm);
                }
            }
            else
            {
                PrintFormat("Registry value for default algorithm: {0}", alg);
            }
        }
        public TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            Run();
            return TestRunResult.Informative;

        }
        public int Order { get; set; } = 8;
    }
}
