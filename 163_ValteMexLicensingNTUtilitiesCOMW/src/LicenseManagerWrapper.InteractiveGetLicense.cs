/*
 * Serves COM clients a product license from the Gen4 licensing services. The constructor first
 * checks the licensing assembly's location, with any reported problem thrown as a
 * SecurityException, and then obtains the service container. GetLicense loads evaluation content
 * from a file when the product has no licenses, initializes the inventory entry and passes it to
 * GetSingleLicense. That method temporarily overrides the product version details, optionally
 * shows the license splash, queries the licenses, restores the details and returns the first
 * license found, which GetLicense wraps in ProductLicenseWrapper.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using NTUtilities.Licensing.Common;

namespace ValteMex.Licensing.NTUtilities.COMWrapper
{
    [ComVisible(true)]
    [Guid("D938305F-383C-41fa-8EB4-AE5C5D98BCB9")]
    public class LicenseManagerWrapper : ILicenseManagerWrapper
    {
        private readonly ILicenseServices licServices;

        public LicenseManagerWrapper()
        {
            // This check runs before any services are created, so a failed check throws out of the
            // constructor and no instance is produced.
            TelneLor.LicensingGen4Checker.CheckLicensingGen4(
                Assembly.GetAssembly(typeof(LicenseServiceSource)).Location,
                message => { throw new SecurityException(message);});
            licServices = new LicenseServiceSource().Services();
        }

        private static ILicenseDetail GetSingleLicense(ILicenseServices services, ILicenseDetail license, Version productVersion,
                                                       string productVersionSpecification, DateTime? rtmDate, bool interactive)
        {
            var licenseInventory = services.GetService<ILicenseInventory>();

            // The original Rtm and Version are saved so the overrides below can be undone after
            // the licenses are queried.
            var oldLicense = license;
            var versionDetails = licenseInventory.ManageProductVersionDetails(oldLicense);
            var originalRtmDate = versionDetails.Rtm;
            var originalProductVersion = versionDetails.Version;

            // A null rtmDate or productVersion leaves the current value in place.
            if (rtmDate.HasValue)
            {
                versionDetails.Rtm = rtmDate;
            }

            if (productVersion != null)
            {
                versionDetails.Version = productVersion;
            }

            if (interactive)
            {
                // Prefers an Evaluation-type license for the splash and falls back to the passed
                // license when none exists.
                var oldLicenseOrDefault = licenseInventory.GetLicenses(oldLicense.ProductName, oldLicense.LicenseVersion, x=>x == LicenseType.Evaluation).FirstOrDefault() ?? oldLicense;
                // added to insure that we are checking on correct product version details for license detail
                var ipvd = licenseInventory.ManageProductVersionDetails(oldLicenseOrDefault);
                // Returning here skips the restore of Rtm and Version below, and GetLicense then
                // wraps the null result.
                if (ipvd == null)
                {
                    return null;
                }
                var ui = new WinformsUserInterface(services);
                ui.ShowLicenseSplash(oldLicenseOrDefault, false);
            }

            // The licenses are queried while the overrides are still in effect, and the restore
            // comes only after the query.
            var licenses = licenseInventory.GetLicenses(oldLicense.ProductName, oldLicense.LicenseVersion);
            versionDetails.Rtm = originalRtmDate;
            versionDetails.Version = originalProductVersion;

            // Throws IndexOutOfRangeException if the query returned no licenses.
            return licenses.ToArray()[0];
        }

        private static string GetLicFileMod(string licFilePath)
        {
            // A missing file yields an empty string, which is still passed to LoadContent.
            if (File.Exists(licFilePath))
            {
                return File.ReadAllText(licFilePath, Encoding.ASCII);
            }
            return string.Empty;
        }

        private static void Create14DayEvalMod(ILicenseServices licServices, string licFileName)
        {
            // Any exception from loading is caught and dropped, so GetLicense goes on to
            // Initialize even if no evaluation content was loaded.
            try
            {
                var offline = licServices.GetService<IOfflineManagement>();
                var file = GetLicFileMod(licFileName);
                var results = offline.LoadContent(file);
                var firstResult = results.FirstOrDefault();
            }
            catch (Exception)
            {
            }
        }

        public IProductLicenseWrapper GetLicense(bool interactive)
        {
            // Create the trial key if none exists
            if (licServices.GetService<ILicenseInventory>().GetLicenses(LicenseInfo.ProductName, LicenseInfo.LicenseVersion).ToArray().Length == 0)
            {
                // The file name is relative, so File.Exists and ReadAllText resolve it against the
                // process's current directory.
                Create14DayEvalMod(licServices, "DRS-10-Evaluation.lic");
            }

            // Allow the Build Time or Version of the License to be Overridden
            var license = licServices.GetService<ILicenseInventory>().Initialize(LicenseInfo.ProductName, LicenseInfo.LicenseVersion);

            return new ProductLicenseWrapper(GetSingleLicense(licServices, license, LicenseInfo.Version, LicenseInfo.ProductVersionSpecification, LicenseInfo.BuildTime, interactive));
        }

    }
}
