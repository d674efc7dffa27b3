/*
 * Exposes licence lookup to COM clients. LicenseManagerWrapper.GetLicense queries the licence
 * inventory by product name and parsed version. When that finds nothing, or only a free-tool
 * licence first, it loads a .lic file from the application's startup folder through offline
 * management. The result is returned as a ProductLicenseWrapper, a read-only view over an
 * ILicenseDetail that may be null, which HasValidLicense reports.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using System.IO;
using ValteMex.Licensing.Gen4;
using ValteMex.Logging;

namespace ValteMex.Licensing.PelvaRen.COMWrapper
{
    [Guid("6F97B7D3-8F1D-4149-AAE0-EC5328BE0D7A")]
    [ComVisible(true)]
    public interface ILicenseManagerWrapper
    {
        /// <summary>
        /// productVersion arrives as text; the implementation parses it as an integer.
        /// </summary>
        ProductLicenseWrapper GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate);
    }

    [Guid("415F75A1-DD50-4a5b-8438-55FEB0DA9400")]
    [ComVisible(true)]
    public class LicenseFeatureWrapper
    {
        private readonly LicenseFeature feature;
        /// <summary>
        /// The parameterless constructor leaves feature unset; Key and Value read straight through
        /// it.
        /// </summary>
        public LicenseFeatureWrapper()
        {
        }
        public LicenseFeatureWrapper(LicenseFeature feature)
        {
            this.feature = feature;
        }
        public string Key
        {
            get { return feature.Key; }
        }
        public ulong Value
        {
            get { return feature.Value; }
        }

    }

    [Guid("E568D910-705A-489e-B525-DB0E95D825B8")]
    [ComVisible(true)]
    public enum LicenseTypeWrapper : byte
    {
        Evaluation = 0,
        EvalExtension = 1,
        FreeTool = 3,
        Commercial = 4,
        VolumeCommercial = 7,
        Beta = 6,
        MSP = 8,
    }

    [Guid("6B6FBB5A-2124-4811-8986-2F8F028172C8")]
    [ComVisible(true)]
    public class ProductLicenseWrapper
    {
        private readonly ILicenseDetail _license;
        public ProductLicenseWrapper()
        {

        }
        public ProductLicenseWrapper(ILicenseDetail pl)
        {
            this._license = pl;
        }
        public LicenseTypeWrapper LicenseType
        {
            get { return (LicenseTypeWrapper)_license.LicenseType; }
        }

        public string ProductName
        {
            get { return _license.ProductName; }
        }

        public int ProductVersion
        {
            // Returns LicenseVersion, the same integer GetLicense looks licences up by.
            get { return _license.LicenseVersion; }           
        }

        public string DisplayName
        {
            get { return _license.DisplayName; }
        }

        public string ActivationKey
        {
            get { return _license.ActivationKey; }
        }

        public DateTime Expiration
        {
            get { return _license.Expiration; }
        }

        public int ExpirationDaysLeft
        {
            get { return _license.ExpirationDaysLeft; }
        }

        public DateTime MaintenanceExpiration
        {
            get { return _license.MaintenanceExpiration; }
        }

        /// <summary>
        /// True whenever a detail was supplied; GetLicense passes null when neither the inventory
        /// nor the fallback files produce one.
        /// </summary>
        public bool HasValidLicense
        {
            get { return _license != null; }
        }
    }

    [Guid("461EB608-8A26-4ed4-BF4A-EF37F3F6EA2A")]
    [ComVisible(true)]
    public class LicenseManagerWrapper : ILicenseManagerWrapper
    {
        private static readonly Log _logger = new Log(typeof(LicenseManagerWrapper));
        private readonly ILicenseServices licenseService;

        /// <summary>
        /// Resolves the services once; each GetLicense call fetches inventory and offline
        /// management from them.
        /// </summary>
        public LicenseManagerWrapper()
        {
            licenseService = new LicenseServiceSource().Services();
        }

        public ProductLicenseWrapper GetLicense(string productName, string productVersion, bool interactive, DateTime productRtmDate)
        {
            int version;
            // A missing or non-numeric version leaves version at 0, e.g. "9.1" queries the
            // inventory for version 0.
            int.TryParse(productVersion, out version);
            ILicenseDetail[] licenses = licenseService.GetService<ILicenseInventory>().GetLicenses(productName, version).ToArray();
            // Falls back to a local file when there is no match or the first match is a free-tool
            // licence. The evaluation file is tried before the free-tool file; if neither exists,
            // licenseDetail stays null.
            if (licenses.Length == 0 || licenses[0].LicenseType == LicenseType.FreeTool)
            {
                LoadLicenseResult licenseDetail = null;
                string evaluationLicense = Application.StartupPath + "\\PelvaRen-9-Evaluation.lic";
                string freeToolLicense = Application.StartupPath + "\\PelvaRen-9-FreeTool.lic";
                if (File.Exists(evaluationLicense))
                {
                    licenseDetail = CreateLicenseFromFile(licenseService, evaluationLicense);
                }
                else if (File.Exists(freeToolLicense))
                {
                    licenseDetail = CreateLicenseFromFile(licenseService, freeToolLicense);
                }
                return new ProductLicenseWrapper(licenseDetail != null ? licenseDetail.Details : null);
            }
            else
            {
                ILicenseDetail lic = null;
                try
                {
                    // Queries the inventory again and takes the first match; any exception is
                    // logged and lic stays null.
                    lic = licenseService.GetService<ILicenseInventory>().GetLicenses(productName, version).ToArray()[0];
                }
                catch (Exception ex)
                {
                    _logger.Error("Error occurred while obtaining a license");
                }
                return new ProductLicenseWrapper(lic);
            }
        }

        /// <summary>
        /// Hands the file text to LoadContent and keeps the first result, or null when there is
        /// none. If anything throws, the error is logged and the empty result created up front is
        /// returned.
        /// </summary>
        private static LoadLicenseResult CreateLicenseFromFile(ILicenseServices licServices, string licFileName)
        {
            LoadLicenseResult fLicence = new LoadLicenseResult();
            try
            {
                IOfflineManagement licenseManager = licServices.GetService<IOfflineManagement>();
                string fileContent = GetLicFileMod(licFileName);
                fLicence = licenseManager.LoadContent(fileContent).FirstOrDefault();

            }
            catch (Exception ex)
            {
                _logger.Error("Error occurred while obtaining an evaluation license");
            }
            return fLicence;
        }

        /// <summary>
        /// Returns the file's text read as ASCII, or an empty string with a warning when the path
        /// does not exist.
        /// </summary>
        private static string GetLicFileMod(string licFilePath)
        {
            if (File.Exists(licFilePath))
            {
                string signedFileContent = File.ReadAllText(licFilePath, Encoding.ASCII);
                return signedFileContent;
            }
            else
            {
                _logger.Warn("The file you a looking for is not exist");
                return string.Empty;
            }
        }
    }
}
