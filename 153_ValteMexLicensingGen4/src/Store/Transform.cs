using System;
using System.Linq;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
   public class Transform
   {
      private static readonly Log _log = new Log();

      public static ValidatedLicenseData MakeValidatedLicenseData(LicenseContainerEntry entry)
      {
         var result = new ValidatedLicenseData
         {
            IsValid = false,
            ContainerEntry = entry
         };

         // walk up the tree and find the license store
         var container = entry.Parent?.Parent;
         IPrimaryStore store = container?.Parent?.Store;
         var licenseValidator = store?.Validator;
         var serialNumber = container?.SerialNumberAsBytes;

         var licenseData = entry.DataAsBytes;

         // We don't have enough information to deserialize the license data.
         if (store == null || licenseData == null || serialNumber == null)
         {
            _log.Warn("Cannot decode orphaned / invalid license");
            return result;
         }

         try
         {
            _log.Verbose("Deserialize license data");

            // decode the base 64 license data
            ILicense license = LicenseBinaryFormatter.Deserialize(licenseData);

            _log.DebugFormat("Decoded license {0}:{1}:{2}", license.ProductName, license.LicenseVersion, license.LicenseType);

            license.OriginalInstallDate = entry.InstallDate ?? (entry.InstallDate = DateTime.Now.AllowTests()).Value;
            result.Details = license;

            // signature covers everything including file type flags
            var strippedLicense = new byte[licenseData.Length - license.LicenseSignature.Length];
            System.Array.Copy(licenseData, strippedLicense, strippedLicense.Length);

            if (!licenseValidator.IsValidSignature(strippedLicense, license.LicenseSignature))
            {
               _log.WarnFormat("skipping invalid license {0}:{1}:{2} sig", license.ProductName, license.LicenseVersion, license.LicenseType);
               return result;
            }

            if (!licenseValidator.IsValidNodeLock(license, serialNumber))
            {
               _log.WarnFormat("skipping invalid license {0}:{1}:{2} nl", license.ProductName, license.LicenseVersion, license.LicenseType);
               return result;
            }

            ValidateDateTampering(license, store, serialNumber);

            result.IsValid = true;
         }
         // Ye' Gods sometimes things can go very wrong, lets protect against a non licensing
         // issue in our license decoding.  Catch those here.
         catch (Exception ex)
         {
            _log.Error("unexpected error decoding license", ex);
         }

         return result;
      }

      private static void ValidateDateTampering(ILicense license, IPrimaryStore primaryStore, byte[] serialNumber)
      {
         try
         {
            var reference = LicenseContainerReference.Find(primaryStore, license, serialNumber);
            DateTime licenseExpirationDate;
            int daysLeft;
            DateTime now;
            IAncillaryLicenseDetails prefLic;

            // Licenses that never expire require no modification and don't require 2 locations
            // to find days remaining.
            if (license.ExpirationDate != ExpirationDateType.Never
                && license.OriginalAbsoluteExpirationDate == DateTime.MaxValue)
            {
               prefLic = primaryStore.AncillaryStore.GetContainer(reference)?.GetLicense(license);

               if (prefLic != null && prefLic.DaysRemaining == null)
               {
                  // The preference value does not exist, add a default value that won't throw Eval/NFR expiry logic.
                  // 65535 is greater than any possible days remaining amount inside of 16bits, thus we can assume that
                  // we are trying to denote a no expiration license
                  TrySetDaysRemaining(prefLic, ushort.MaxValue);
               }

               return;
            }

            _log.DebugFormat("Retrieving remaining days for license {0}:{1} {2}", license.ProductName, license.LicenseVersion, license.LicenseType);

            now = DateTime.Now.AllowTests();

            // Calculate expiration
            if (license.ExpirationDate == ExpirationDateType.Explicit)
            {
               licenseExpirationDate = license.OriginalAbsoluteExpirationDate;

               var currentDate = license.OriginalInstallDate > now ? license.OriginalInstallDate : now;
               daysLeft = (int)Math.Ceiling((licenseExpirationDate - currentDate).TotalDays);
            }
            else
            {
               licenseExpirationDate = license.OriginalInstallDate.AddDays(license.ExpirationDateInDays);
               int countDays = licenseExpirationDate.CalculateDaysLeft(ushort.MaxValue);

               if (countDays <= 0)
                  countDays = 0;

               daysLeft = countDays < license.ExpirationDateInDays ? countDays : license.ExpirationDateInDays;
            }

            // We should forgive license that are installed via BMS if the install happened in any timezone within 24.
            // This will be a rare case for the orig install date to be in the future, but, it is most likely the logic will
            // need to be updated if there is another reason for this date to be in the future.
            // If the license is configured like this, we need to seriously tamper the expiration and date remaining.
            if (license.OriginalInstallDate.AddHours(-24) > now)
            {
               daysLeft = 0;
               if (licenseExpirationDate > now)
               {
                  licenseExpirationDate = now;
               }
            }

            // Preference logic is for evaluation licenses only. This also assures the evaluation license is managed by the 
            // clock tamper protection.
            if (license.LicenseType == LicenseType.Evaluation)
            {
               prefLic = primaryStore.AncillaryStore.GetContainer(reference)?.GetLicense(license);

               if (daysLeft <= 0)
               {
                  // We want to be as generous as possible with the evaluation expiration time, which is the local time of the evaluation expiration date set during publish.
                  // If the expiration time has passed use local time minus one minute.
                  if (prefLic != null)
                  {
                     if(prefLic.DaysRemaining == null || prefLic.DaysRemaining != 0)
                        TrySetDaysRemaining(prefLic, 0);
                  }

                  var date = licenseExpirationDate;
                  now = now.AddMinutes(-1);

                  if (date > now)
                     date = now;

                  license.AbsoluteExpirationDate = date;
                  return;
               }

               if (prefLic != null && prefLic.DaysRemaining < daysLeft)
               {
                  // The stored days remaining are fewer, so the expiration is taken from start of today plus those days.
                  var now2 = now.Subtract(now.TimeOfDay);
                  var link = now2.AddDays(prefLic.DaysRemaining.Value);

                  if (link < licenseExpirationDate)
                     licenseExpirationDate = link;

                  license.AbsoluteExpirationDate = licenseExpirationDate;
                  return;
               }

               license.AbsoluteExpirationDate = licenseExpirationDate;

               if (prefLic == null)
                  return;

               // This is the first time we are reading the license. It gets it's base from this point.
               if (prefLic.DaysRemaining == null)
               {
                  TrySetDaysRemaining(prefLic, daysLeft);
               }
               else if (prefLic.DaysRemaining > daysLeft)
               {
                  TrySetDaysRemaining(prefLic, daysLeft);
               }
            }
         }
         finally
         {
            if (primaryStore.AncillaryStore.IsDirty)
               primaryStore.AncillaryStore.Save();
         }
      }

      private static void TrySetDaysRemaining(IAncillaryLicenseDetails licenseDetails, int? daysRemaining)
      {
         if (licenseDetails == null) return;

         try
         {
            licenseDetails.DaysRemaining = daysRemaining;
         }
         catch (System.UnauthorizedAccessException uae)
         {
            _log.Debug("Unable to update DaysRemaining due to insufficient permissions", uae);
         }
         catch (System.Security.SecurityException se)
         {
            _log.Debug("Unable to update DaysRemaining due to security restrictions", se);
         }
         catch (Exception e)
         {
            _log.Warn("Unexpected error updating DaysRemaining", e);
         }
      }
   }
}
