/*
 * Builds and caches a snapshot of the machine's installation state: installed products and
 * components, database and OS versions, server role and pending-reboot status. The constructor
 * collects all detectors into a factory lambda and hands it, together with the refresh service, to
 * a ResetableLazy. Every public property reads that lazy's Value, so the values come from a single
 * CurrentSetupInfoStore built by CreateSetupInfo, which also logs the whole snapshot. The private
 * store class holds the values and formats them for that log entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders.Refresh;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector
{
    public class CurrentSetupInfo : ICurrentSetupInfo
    {
        /// <summary>
        /// Holds the snapshot. Each public property below reads Value, so all of them share one
        /// store instead of each running its own detector.
        /// </summary>
        private readonly ResetableLazy<CurrentSetupInfoStore> setupInfo;

        public IReadOnlyList<ProductModel> Products => setupInfo.Value.Products;
        public IReadOnlyList<ProductModel> Components => setupInfo.Value.Components;
        public OsVersions OsVersion => setupInfo.Value.OsVersion;
        public DbVersions DbVersion => setupInfo.Value.DbVersion;
        public bool IsPendingReboot => setupInfo.Value.IsPendingReboot;

        #region Constructors

        public CurrentSetupInfo(
            IRefreshService refreshService,
            IProductModelSelector productModelSelector,
            IInstalledPackagesCache installedPackagesCache,
            IDbVersionDetector dbVersionDetector,
            IOsVersionDetector osVersionDetector,
            IServerRoleProvider serverRoleProvider,
            IPendingRebootDetector pendingRebootDetector,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(refreshService, nameof(refreshService));
            Require.NotNull(installedPackagesCache, nameof(installedPackagesCache));
            Require.NotNull(dbVersionDetector, nameof(dbVersionDetector));
            Require.NotNull(osVersionDetector, nameof(osVersionDetector));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(pendingRebootDetector, nameof(pendingRebootDetector));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            // The lambda captures the detectors instead of storing them in fields. It calls
            // loggerFactory(GetType()) inside the lambda, so a logger is requested each time a
            // store is built.
            setupInfo = new ResetableLazy<CurrentSetupInfoStore>(refreshService, () => CreateSetupInfo(
                                                                                productModelSelector,
                                                                                installedPackagesCache,
                                                                                dbVersionDetector,
                                                                                osVersionDetector,
                                                                                serverRoleProvider,
                                                                                pendingRebootDetector,
                                                                                loggerFactory(GetType())));
        }

        /// <summary>
        /// Queries the package cache once and derives both package lists from that result. The
        /// other detectors are each called once per store, and the finished store is logged before
        /// it is returned.
        /// </summary>
        private static CurrentSetupInfoStore CreateSetupInfo(
            IProductModelSelector productModelSelector,
            IInstalledPackagesCache installedPackagesCache,
            IDbVersionDetector dbVersionDetector,
            IOsVersionDetector osVersionDetector,
            IServerRoleProvider serverRoleProvider,
            IPendingRebootDetector pendingRebootDetector,
            ILogger logger)
        {
            IReadOnlyList<ProductModel> allProducts = installedPackagesCache.GetInstalledPackages();
            CurrentSetupInfoStore setupInfoStore = new CurrentSetupInfoStore
            {
                Products = allProducts.Where(x => x.Type.IsProductOrBundle()).ToArray(),
                Components = allProducts.Where(x => x.Type.IsComponentOrOpkg()).ToArray(),
                DbVersion = allProducts.Any() ? dbVersionDetector.DetectInstalledDatabase() : DbVersions.NoDb,
                OsVersion = osVersionDetector.DetectOsVersion(),
                InstallationType = serverRoleProvider.InstallationRole,
                IsPendingReboot = pendingRebootDetector.IsPendingReboot(),
            };

            logger.Info($"Current Setup: {Environment.NewLine}{setupInfoStore}");

            return setupInfoStore;
        }

        #endregion Constructors

        /// <summary>
        /// Mutable holder filled by an object initializer in CreateSetupInfo. InstallationType has
        /// no public counterpart on CurrentSetupInfo and appears only in the logged text.
        /// </summary>
        private class CurrentSetupInfoStore
        {
            public IReadOnlyList<ProductModel> Products { get; set; }
            public IReadOnlyList<ProductModel> Components { get; set; }
            public OsVersions OsVersion { get; set; }
            public DbVersions DbVersion { get; set; }
            public ServerRole InstallationType { get; set; }
            public bool IsPendingReboot { get; set; }

            /// <summary>
            /// Produces a multi-line summary: four labelled scalar lines, then each product and
            /// each component on its own line. The last block uses Append rather than AppendLine,
            /// so the text has no trailing newline.
            /// </summary>
            public override string ToString()
            {
                var sb = new StringBuilder();

                sb.AppendLine("OS: " + OsVersion);
                sb.AppendLine("DbVersion: " + DbVersion);
                sb.AppendLine("InstallationType: " + InstallationType);
                sb.AppendLine($"IsPendingReboot: {IsPendingReboot}");

                sb.AppendLine("Products:");
                sb.AppendLine(string.Join(Environment.NewLine, Products.Select(p => p.ToString())));

                sb.AppendLine("Components:");
                sb.Append(string.Join(Environment.NewLine, Components.Select(p => p.ToString())));

                return sb.ToString();
            }
        }
    }
}
