/*
 * Reads installed packages by querying Orion.Package over an information service system
 * connection. Every call to any public member runs a fresh query; CachedPackageManager wraps it to
 * reuse the results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins;


namespace ValteMex.Orion.Core.Common.PackageManager
{
    sealed class SwisPackageManager : IPackageManager
    {
        /// <summary>
        /// The id match ignores case, so "core" finds a package stored as "Core".
        /// </summary>
        public bool IsPackageInstalled(string packageId) => GetInstalledPackages().Any(it => it.PackageId.Equals(packageId, StringComparison.OrdinalIgnoreCase));

        public PackageInfo GetPackageInfo(string packageId) => GetInstalledPackages().FirstOrDefault(it => it.PackageId.Equals(packageId, StringComparison.OrdinalIgnoreCase));

        public IEnumerable<PackageInfo> GetInstalledPackages()
        {
            // ToArray forces the lazy iterator to run once here, rather than each time the caller
            // enumerates the result.
            return ReadPackageInfos().ToArray();
        }

        IEnumerable<PackageInfo> ReadPackageInfos()
        {
            var dataTable = new DataTable();
            // The connection, command and adapter are all disposed once Fill has loaded every row,
            // before any PackageInfo is created.
            using (var cnn = InformationServiceConnectionProvider.CreateSystemConnectionV3())
            using (var cmd = new global::ValteMex.InformationService.InformationServiceClient.InformationServiceCommand("SELECT Id, Version FROM Orion.Package", cnn))
            using (var adapter = new global::ValteMex.InformationService.InformationServiceClient.InformationServiceDataAdapter(cmd))
            {
                adapter.Fill(dataTable);
            }
            foreach (var dataRow in dataTable.AsEnumerable())
            {
                // Columns are read by position, 0 for Id and 1 for Version, matching the SELECT
                // order; PackageInfo then checks both values.
                var id = dataRow.Field<string>(0);
                var version = dataRow.Field<string>(1);
                yield return new PackageInfo(id, version);
            }
        }
    }
}
