/*
 * Holds three read-only, hard-coded filter repositories, each pairing a successor family identity
 * with DeprecatedTemplateIdsLicenseFilter entries for older families and their template IDs.
 * BundleFiltersForUpgradeDetection hands out all three together. Each repository serves its static
 * filter array from LoadAll and throws NotSupportedException from every add and remove method, so
 * these lists change only in code.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Licensing.Contract;

namespace ValteMex.Orion.Licensing.Filters
{
    /// <summary>
    /// Deprecated license filters.
    /// </summary>
    internal class OldBundleLicenses
    {
        /// <summary>
        /// The expression body builds a new array and new repository objects on every read, but
        /// they still share the static filter arrays.
        /// </summary>
        internal static IDeprecatedLicenseFiltersRepository[] BundleFiltersForUpgradeDetection =>
            new IDeprecatedLicenseFiltersRepository[]
            {
                new NamFilters(),
                new NomFilters(),
                new AcmFilters()
            };

        /// <summary>
        /// Repository whose successor is family "NAM" version 1; its filters cover eight older
        /// families.
        /// </summary>
        internal class NamFilters : IDeprecatedLicenseFiltersRepository
        {
            /// <summary>
            /// A new identity object is created on each read.
            /// </summary>
            public ILicenseFamilyIdentity SuccessorLicenseFamilyIdentity => new LicenseFamilyIdentity(1, "NAM");

            /// <summary>
            /// The same static array instance is returned to every caller.
            /// </summary>
            public IReadOnlyCollection<ILicenseFilter> LoadAll() => Filters;

            /// <summary>
            /// These mutators mirror the writable methods of DatabaseLicenseFiltersRepository but
            /// always throw here.
            /// </summary>
            public bool AddLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag,
                LicenseType? licenseType, LicenseFilterApplicationMode applicationMode) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(string filterTag) => throw new NotSupportedException();

            /// <summary>
            /// Each entry matches one family and version through its template-ID feature; the ID
            /// order within an entry does not matter because the filter stores the IDs in a set.
            /// </summary>
            static readonly ILicenseFilter[] Filters = new ILicenseFilter[]
            {
                // Core filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(2010, "Core"),
                    1251, 1252, 1253, 1254, 1255, 1256, 1260),
                // HA filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(1, "HA"),
                    1217, 1259, 1309, 1310, 1311, 1312, 1313, 1314, 1315, 1316, 1317, 1318, 1319, 1320),
                // IPAM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(3, "IPAM"),
                    1207, 1287),
                // NCM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(7, "NCM"),
                    1216, 1288),
                // NPM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(10, "NPM"),
                    1215, 1271, 1235, 1280, 1227, 1272, 1228, 1273, 1229, 1274, 1230, 1275, 1231, 1276, 1232, 1277, 1233, 1278, 1234, 1279),
                // NTA filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(3, "Orion NetFlow Traffic Analyzer"),
                    1211, 1282),
                // UDT filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(3, "UDT"),
                    1213, 1284),
                // VNQM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(4, "VNQM"),
                    1208, 1286),
            };
        }

        /// <summary>
        /// Same pattern as NamFilters, with successor family "NOM" version 1; it repeats some
        /// families, such as "Core" 2010 and "NPM" 10, with different ID lists, so one family can
        /// appear in several repositories.
        /// </summary>
        internal class NomFilters : IDeprecatedLicenseFiltersRepository
        {
            public ILicenseFamilyIdentity SuccessorLicenseFamilyIdentity => new LicenseFamilyIdentity(1, "NOM");

            public IReadOnlyCollection<ILicenseFilter> LoadAll() => Filters;

            public bool AddLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag,
                LicenseType? licenseType, LicenseFilterApplicationMode applicationMode) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(string filterTag) => throw new NotSupportedException();

            static readonly ILicenseFilter[] Filters = new ILicenseFilter[]
            {
                // Core filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(2010, "Core"),
                    1245, 1246, 1247, 1248, 1249, 1250, 1289, 1290, 1291, 1292, 1293, 1294),
                // NPM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(10, "NPM"),
                    1214, 1261, 1244, 1270, 1236, 1262, 1237, 1263, 1238, 1264, 1239, 1265, 1240, 1266, 1241, 1267, 1242, 1268, 1243, 1269),
                // NTA filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(3, "Orion NetFlow Traffic Analyzer"),
                    1210, 1281),
                // UDT filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(3, "UDT"),
                    1212, 1283),
                // VNQM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(4, "VNQM"),
                    1209, 1285),
            };
        }

        /// <summary>
        /// Same pattern, with successor family "ACM" version 1 and filters for the "SAM" 5 and
        /// "WPM" 2 families.
        /// </summary>
        internal class AcmFilters : IDeprecatedLicenseFiltersRepository
        {
            public ILicenseFamilyIdentity SuccessorLicenseFamilyIdentity => new LicenseFamilyIdentity(1, "ACM");

            public IReadOnlyCollection<ILicenseFilter> LoadAll() => Filters;

            public bool AddLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity, string tag,
                LicenseType? licenseType, LicenseFilterApplicationMode applicationMode) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(ILicenseFamilyIdentity licenseFamilyIdentity) => throw new NotSupportedException();

            public bool RemoveLicenseFilter(string filterTag) => throw new NotSupportedException();

            /// <summary>
            /// Static initialization gives each nested class one shared Filters array, created
            /// before its first use.
            /// </summary>
            static readonly ILicenseFilter[] Filters = new ILicenseFilter[]
            {
                // SAM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(5, "SAM"),
                    1297, 1303, 1325, 1330, 1298, 1304, 1295, 1301, 1299, 1305, 1300, 1306, 1296, 1302, 1332, 1333,
                    1321, 1326, 1322, 1327, 1323, 1328, 1324, 1329),
                // WPM filter
                new DeprecatedTemplateIdsLicenseFilter(new LicenseFamilyIdentity(2, "WPM"),
                    1307, 1308),
            };
        }
    }
}
