using System;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;
using ValteMex.Licensing.Gen4.Extensions;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    ///     These transforms map the serialized form of a license instance
    ///     to its non-serialized form
    ///     LicenseContainerEntry --&gt; Ilicense
    ///     NOTE: It is assumed that the license presented is unencrypted (or has been unencrypted)
    /// </summary>
    public class Transform
    {
        private static readonly Log _log = new Log();

        public static ValidatedLicenseData MakeValidatedLicenseData(LicenseContainerEntry entry)
        {
            var validatedData = new ValidatedLicenseData() {IsValid = false, ContainerEntry = entry};

            // check for orphaned license entry - this shouldn't happen except
            // for software bugs/etc. (when calling make()) but just in case someone calls
            // it without the proper ancestors defined
            var container = entry.Parent?.Parent;
            var primaryStore = container?.Parent?.Store;
            var licenseValidator = primaryStore?.Validator;
            var serialNumber = container?.SerialNumberAsBytes;
            var theirData = entry.DataAsBytes;

            //license must always have node lock information available
            if (null == primaryStore
                || null == theirData
                || null == serialNumber)
            {
                _log.Warn(@"Cannot decode orphaned / invalid license");
                return validatedData;
            }


            try
            {
                // deserialize binary data into properties
                _log.Verbose(@"Deserialize license data");
                var license = LicenseBinaryFormatter.Deserialize(theirData);

                //validate license data - note that license validators should be run silently because they
                // may be validating data that has been tampered with. If that is the case
                // we don't want to generate log entries.
                _log.DebugFormat(@"Decoded license {0}:{1}:{2}", license.ProductName, license.LicenseVersion, license.LicenseType);

                byte[] dataToVerify;

                license.OriginalInstallDate = entry.InstallDate ?? (entry.InstallDate = DateTime.Now.AllowTests()).Value;

                // split out signature data to validate cert
                validatedData.Details = license;
                dataToVerify = new byte[theirData.Length - license.LicenseSignature.Length];
                Array.Copy(theirData, dataToVerify, dataToVerify.Length);

                if (!licenseValidator.IsValidSignature(dataToVerify, license.LicenseSignature))
                {
                    _log.WarnFormat(@"skipping invalid license {0}:{1}:{2} sig", license.ProductName, license.LicenseVersion, license.LicenseType);
                    return validatedData;
                }

                // ensure that data is well-formed
                if (!licenseValidator.IsValidNodeLock(license, serialNumber))
                {
                    _log.WarnFormat(@"skipping invalid license {0}:{1}:{2} nl", license.ProductName, license.LicenseVersion, license.LicenseType);
                    return validatedData;
                }


                ValidateDateTampering(license, primaryStore, serialNumber); // will modify license expiration date if neccessary

                validatedData.IsValid = true;
            }
            catch (Exception ex)
            {
                _log.Error(@"unexpected error decoding license", ex);
            }

            return validatedData;
        }

        /// <summary>
        ///     Detects date tampering and tries to correct it.
        /// </summary>
        /// <param name="license">the license that's about to be loaded</param>
        /// <param name="primaryStore">the store of the license (needed because it holds the ancillary license information)</param>
        private static void ValidateDateTampering(ILicense license, IPrimaryStore primaryStore, byte[] serialNumber)
        {
            try
            {
                var reference = LicenseContainerReference.Find(primaryStore, license, serialNumber);

                if (license.ExpirationDate != ExpirationDateType.Never && license.OriginalAbsoluteExpirationDate == DateTime.MaxValue)
                {
                    var ancillaryLicenseDetails = primaryStore.AncillaryStore.GetContainer(reference)?.GetLicense(license);
                    if (ancillaryLicenseDetails != null)
                    {
                        if (!ancillaryLicenseDetails.DaysRemaining.HasValue)
                        {
                            ancillaryLicenseDetails.DaysRemaining = 65535; // don't bother wasting time calculating evals
                        }
                    }
                    return;
                }
                var timeLicenseWasInstalled = DateTime.Now.AllowTests(); //OriginalInstallDate is taken from container ('InstallDate') which can be Empty,so use current time instead

                _log.DebugFormat(@"Retrieving remaining days for license {0}:{1} {2}", license.ProductName, license.LicenseVersion, license.LicenseType);
               

                DateTime currentTimestampExpirationDate;
                int computedDaysRemaining;

                if (license.ExpirationDate == ExpirationDateType.Explicit)
                {
                    currentTimestampExpirationDate = license.OriginalAbsoluteExpirationDate;

                    var startingPoint = license.OriginalInstallDate > timeLicenseWasInstalled ? license.OriginalInstallDate : timeLicenseWasInstalled;
                    computedDaysRemaining = (int)Math.Ceiling((currentTimestampExpirationDate - startingPoint).TotalDays);
                }
                else
                {
                    currentTimestampExpirationDate = license.OriginalInstallDate.AddDays(license.ExpirationDateInDays);

                    var daysRemaining = currentTimestampExpirationDate.CalculateDaysLeft(65535);

                    if (daysRemaining < 0)
                    {
                        daysRemaining = 0; // expired
                    }


                    computedDaysRemaining = daysRemaining < license.ExpirationDateInDays ? daysRemaining : license.ExpirationDateInDays;
                }

                if (license.OriginalInstallDate.AddHours(-24) > timeLicenseWasInstalled)
                {
                    // Install time was moved back over 24 hours, don't trust the ancillary store
                    computedDaysRemaining = 0;
                    if (currentTimestampExpirationDate > timeLicenseWasInstalled)
                    {
                        currentTimestampExpirationDate = timeLicenseWasInstalled;
                    }
                }

                if (license.LicenseType == LicenseType.Evaluation) // don't bother with FTLs
                {
                    var licenseDetails = primaryStore.AncillaryStore.GetContainer(reference)?.GetLicense(license);

                    if (computedDaysRemaining <= 0)
                    {
                        if (licenseDetails != null)
                        {
                            if (licenseDetails.DaysRemaining != 0)
                            {
                                licenseDetails.DaysRemaining = 0;
                            }
                        }

                        var expirationDate = currentTimestampExpirationDate;

                        var now = timeLicenseWasInstalled.AddMinutes(-1); // add padding here to be sure that we've just expired
                        if (expirationDate > now)
                        {
                            // Don't tell us we have more time left than we should if this was expired but we're still before the expiration time
                            expirationDate = now;
                        }

                        license.AbsoluteExpirationDate = expirationDate;
                    }
                    else
                    {
                        if (licenseDetails != null)
                        {
                            if (licenseDetails.DaysRemaining < computedDaysRemaining)
                            {
                                //    The DaysRemaining value stored in an Iso-storage including the current time
                                var endExpirationDate = timeLicenseWasInstalled.Add(-timeLicenseWasInstalled.TimeOfDay).AddDays((double) licenseDetails.DaysRemaining);

                                //    If the expiration date is modified if needed
                                if (endExpirationDate < currentTimestampExpirationDate)
                                {
                                    currentTimestampExpirationDate = endExpirationDate;
                                }

                                license.AbsoluteExpirationDate = currentTimestampExpirationDate;
                                return;
                            }
                        }
                        license.AbsoluteExpirationDate = currentTimestampExpirationDate;
                        if (licenseDetails != null)
                        {
                            if (!licenseDetails.DaysRemaining.HasValue)
                            {
                                licenseDetails.DaysRemaining = computedDaysRemaining;
                            }
                            else if (licenseDetails.DaysRemaining > computedDaysRemaining)
                            {
                                licenseDetails.DaysRemaining = computedDaysRemaining;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (primaryStore.AncillaryStore.IsDirty)
                {
                    primaryStore.AncillaryStore.Save();
                }
            }
        }

    }
}
