/*
 * Reads licenses from the ILicenseInventory service, obtained through the license services source,
 * logs them, and converts each ILicenseDetail into the contract LicenseDetailModel. GetAllLicenses
 * converts every license one to one. GetProductAndBundleLicenses splits them. Licenses with no
 * PerLaCarteLicenseReplacedByBundle string are converted directly. Licenses that have it are
 * grouped by that string and collapsed into one model per group, named after the group key and
 * flagged IsOldBundle. Conversion maps the license type enum and copies features into Gen4Feature
 * lists; a license type with no mapping throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Orion.Licensing;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public class LicensingApiWrapper : ILicensingApiWrapper
    {
        private readonly ILicenseServicesSource licenseServicesProvider;
        private readonly ILicenseInfoLogger licenseInfoLogger;

        public LicensingApiWrapper(ILicenseServicesSource licenseServicesProvider, ILicenseInfoLogger licenseInfoLogger)
        {
            Require.NotNull(licenseServicesProvider, nameof(licenseServicesProvider));
            Require.NotNull(licenseInfoLogger, nameof(licenseInfoLogger));

            this.licenseServicesProvider = licenseServicesProvider;
            this.licenseInfoLogger = licenseInfoLogger;
        }

        public IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetAllLicenses()
        {
            // Holding the licenses in an array lets them be logged and then converted from the
            // same snapshot, without querying the inventory again.
            ILicenseDetail[] licenses = this.GetAllLicensesInternal().ToArrayIfNeeded();
            this.licenseInfoLogger.Log(licenses);

            // The conversion is a deferred Select, so models are built, and an unmapped license
            // type throws, only when the caller enumerates the result.
            return ConvertToLicenseDetailModels(licenses);
        }

        public IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetProductAndBundleLicenses()
        {
            ILicenseDetail[] licenses = this.GetAllLicensesInternal().ToArrayIfNeeded();
            this.licenseInfoLogger.Log(licenses);

            // GetOldBundleLicenses is an iterator, so grouping runs only when the Union below is
            // materialized into the array.
            IEnumerable<Contract.ObjectModel.LicenseDetailModel> oldBundleLicensesDetail = GetOldBundleLicenses(licenses);

            // Union also drops any model that LicenseDetailModel's equality treats as equal to an
            // earlier one, across both the normal and the bundle parts.
            Contract.ObjectModel.LicenseDetailModel[] licenseDetailModels = 
                GetNormalLicenses(licenses)
                .Union(oldBundleLicensesDetail)
                .ToArrayIfNeeded();

            this.licenseInfoLogger.LogInfo("Licenses after filtering and processing");
            this.licenseInfoLogger.Log(licenseDetailModels);

            return licenseDetailModels;

        }

        private IEnumerable<ILicenseDetail> GetAllLicensesInternal()
        {
            IEnumerable<ILicenseDetail> licenses = this.licenseServicesProvider
                .Services()
                .GetService<ILicenseInventory>()
                .GetLicenses()
                .ToArrayIfNeeded();

            this.licenseInfoLogger.Log(licenses);

            return licenses;
        }

        /// <summary>
        /// Deferred projection: each enumeration of the returned sequence creates new model
        /// objects.
        /// </summary>
        private static IEnumerable<Contract.ObjectModel.LicenseDetailModel> ConvertToLicenseDetailModels(IEnumerable<ILicenseDetail> licenses)
        {
            return licenses.Select(license => new Contract.ObjectModel.LicenseDetailModel(
                license.ProductName,
                license.MaintenanceExpiration,
                license.Expiration,
                license.IsExpired,
                ConvertLicenseType(license.LicenseType),
                license.IsTempKey,
                license.ActivationKey,
                GetGen4Features(license)));
        }

        private static IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetNormalLicenses(IEnumerable<ILicenseDetail> licenses)
        {
            return ConvertToLicenseDetailModels(licenses.Where(x => !IsOldBundleLicense(x)));
        }

        private static IEnumerable<Contract.ObjectModel.LicenseDetailModel> GetOldBundleLicenses(IEnumerable<ILicenseDetail> licenses)
        {
            IEnumerable<ILicenseDetail> oldBundles = licenses.Where(IsOldBundleLicense);

            // The key is the PerLaCarteLicenseReplacedByBundle string, which becomes the
            // ProductName of the single model produced for that group.
            foreach (IGrouping<string, ILicenseDetail> group in oldBundles.GroupBy(x => x.GetString(KnownPublicStrings.PerLaCarteLicenseReplacedByBundle)))
            {
                // OrderBy sorts ascending, so First takes the license with the earliest
                // MaintenanceExpiration in the group. For two licenses in one group, the one whose
                // maintenance ends sooner supplies the dates, type, key and features. Groups from
                // GroupBy are never empty, so First cannot throw here.
                ILicenseDetail newestLicense = group.OrderBy(x => x.MaintenanceExpiration).First();

                yield return new Contract.ObjectModel.LicenseDetailModel(
                    group.Key,
                    newestLicense.MaintenanceExpiration,
                    newestLicense.Expiration,
                    newestLicense.IsExpired,
                    ConvertLicenseType(newestLicense.LicenseType),
                    newestLicense.IsTempKey,
                    newestLicense.ActivationKey,
                    GetGen4Features(newestLicense))
                {
                    IsOldBundle = true
                };
            }
        }

        /// <summary>
        /// A null or empty value marks a normal license; any other value marks an old bundle
        /// license.
        /// </summary>
        private static bool IsOldBundleLicense(ILicenseDetail license)
        {
            return !string.IsNullOrEmpty(license.GetString(KnownPublicStrings.PerLaCarteLicenseReplacedByBundle));
        }

        /// <summary>
        /// ToList builds the feature list at conversion time, one Gen4Feature per Key/Value entry.
        /// </summary>
        private static IEnumerable<Contract.ObjectModel.Gen4Feature> GetGen4Features(ILicenseDetail license)
        {
            return license.Features
                .Select(feature => new Contract.ObjectModel.Gen4Feature
                {
                    FeatureName = feature.Key,
                    FeatureValue = feature.Value
                })
                .ToList();
        }

        /// <summary>
        /// Each known value maps to the member of the contract enum with the same name; any other
        /// value, including one outside the enum, throws.
        /// </summary>
        private static Contract.ObjectModel.LicenseTypeEnum ConvertLicenseType(LicenseType licenseType)
        {
            switch (licenseType)
            {
                case LicenseType.Evaluation:
                    return Contract.ObjectModel.LicenseTypeEnum.Evaluation;
                case LicenseType.EvalExtension:
                    return Contract.ObjectModel.LicenseTypeEnum.EvalExtension;
                case LicenseType.FreeTool:
                    return Contract.ObjectModel.LicenseTypeEnum.FreeTool;
                case LicenseType.Commercial:
                    return Contract.ObjectModel.LicenseTypeEnum.Commercial;
                case LicenseType.VolumeCommercial:
                    return Contract.ObjectModel.LicenseTypeEnum.VolumeCommercial;
                case LicenseType.Beta:
                    return Contract.ObjectModel.LicenseTypeEnum.Beta;
                case LicenseType.MSP:
                    return Contract.ObjectModel.LicenseTypeEnum.MSP;
                default:
                    throw new ArgumentOutOfRangeException(nameof(licenseType), licenseType, null);
            }
        }
    }
}
