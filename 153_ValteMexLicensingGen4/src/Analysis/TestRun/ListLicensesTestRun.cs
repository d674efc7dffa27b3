/*
 * Lists every license in the store and checks that each one can be obtained through the license
 * inventory. It runs only after the decrypt test succeeded and decrypts the store again. It then
 * fetches valid and invalid licenses from a test data access layer and prints one summary line per
 * license. The result is Failure if any license is invalid, or if any lookup throws. It is also
 * Failure if a product has unexpired licenses but none passes the inventory's effective filter;
 * otherwise it is Success.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Analysis.Tasks;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Analysis.TestRun
{
    internal class ListLicensesTestRun : TestRunBase, IDiagnosticTask
    {
        public string Name => TestName;

        public string Id => nameof(ListLicensesTestRun);

        /// <summary>
        /// Order 16 keeps it after DecryptStoreFileTestRun (6), whose success it requires.
        /// </summary>
        public int Order { get; set; } = 16;

        public override string TestName
        {
            get
            {
                return "List licenses";
            }
        }

        public override TestRunResult Run(Dictionary<string, IDiagnosticResult> previousResults)
        {
            bool decrypted = previousResults.GetResult(nameof(DecryptStoreFileTestRun)) == TestRunResult.Success;
            if (!decrypted)
            {
                Log.Warn("Not executing because prerequisite was not successfull");
                return TestRunResult.NotExecuted;
            }

            // After the invalid-license check sets it, the result can only move to Failure inside
            // the loop; nothing switches it back to Success.
            TestRunResult result = TestRunResult.Success;
            var fileName = LicenseStoreTask.LicenseStoreFileName;
            try
            {
                Log.Info("Loading store document loaded");
                // Decryption is repeated here, and a failure now returns Failure before the data
                // access layer is opened.
                if (!DecryptStoreFileTestRun.TryLoadAndDecryptStore(fileName, Log, out _))
                {
                    Log.Warn("Unable to load/decrypt license store");
                    return TestRunResult.Failure;
                }

                using (ILicenseStoreDAL dal = LicenseStoreDAL.NewTestInstance())
                {
                    var invalid = dal.FetchInvalidLicenses();
                    var valid = dal.FetchValidLicenses();
                    // Valid licenses come first in the printed list, followed by invalid ones.
                    var licenses = valid.Concat(invalid).ToList();
                    result = invalid.Any()
                                   ? TestRunResult.Failure
                                   : TestRunResult.Success;

                    Print(string.Format("ok licenses: {0}, not-ok licenses: {1}", valid.Count, invalid.Count));
                    foreach (ValidatedLicenseData valid1 in licenses)
                    {
                        ILicense lic = valid1.Details;
                        // Entries without details are skipped without output, though they still
                        // count in the totals printed above.
                        if (lic != null)
                        {
                            string nodeLockData = "N/A";
                            // Null and zero-length node lock data both print as N/A; otherwise the
                            // bytes appear as Base64 in brackets.
                            if (lic.NodeLockInformation != null && lic.NodeLockInformation.Length != 0)
                            {
                                nodeLockData = "[" + Convert.ToBase64String(lic.NodeLockInformation) + "]";
                            }

                            // Stays 0 when the license has no customer id feature, so SW0 in the
                            // output means the feature is absent or holds zero.
                            ulong customerId = 0ul;
                            IFeature featUidValue;
                            if (lic.Features.TryGet(WellKnownFeatures.CustomerIdFeatureName, out featUidValue))
                            {
                                customerId = featUidValue.FeatureValue;
                            }

                            int daysLeft = lic.AbsoluteExpirationDate.CalculateDaysLeft(65535);
                            string licInfo = string.Format(
                                                           "ok: {0}, Name: {1}, Version: {2}, Type: {3}, ActivationKey: {4}, DaysLeft: {5}, MaintenanceEndDate: {6}, SWID: SW{7}, #Features: {8}, Node Locking Data: {9} ",
                                                           valid1.IsValid,
                                                           lic.ProductName,
                                                           lic.LicenseVersion,
                                                           lic.LicenseType,
                                                           lic.ActivationKey,
                                                           daysLeft,
                                                           lic.MaintenanceExpiration,
                                                           customerId,
                                                           lic.Features.Count,
                                                           nodeLockData);
                            Print(licInfo);

                            // try to get license
                            try
                            {
                                // Asks the inventory for licenses with the same product, version
                                // and type as this entry, then applies the effective filter;
                                // obtained means the filter kept at least one.
                                ILicenseInventory licInventory = new LicenseServiceSource().Services().GetService<ILicenseInventory>();
                                var allLicenses = licInventory.GetLicenses(lic.ProductName, lic.LicenseVersion, type => type == lic.LicenseType).ToArray();
                                var obtained = licInventory.ApplyEffectiveFilter(allLicenses).FirstOrDefault() != null;

                                Print($"License for {lic.ProductName} obtained sucessfully: {obtained}");
                                if (!obtained)
                                {
                                    // A miss counts as a failure only when an unexpired candidate
                                    // existed; if every match is expired, the result is left
                                    // unchanged.
                                    bool anyValid = allLicenses.Any(license => !license.IsExpired);
                                    if (anyValid)
                                    {
                                        result = TestRunResult.Failure;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception in one lookup marks the test failed, but the loop
                                // continues with the next license.
                                Log.Error("Exception occurred when trying to obtain license for " + lic.ProductName, ex);
                                result = TestRunResult.Failure;
                            }
                        }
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
