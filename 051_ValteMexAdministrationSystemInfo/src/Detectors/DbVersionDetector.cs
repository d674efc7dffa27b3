/*
 * Maps the connected database to a named SQL Server release and judges whether its version lies
 * inside the known range. DetectInstalledDatabase first asks the access detector whether a
 * database is configured, then takes one of two paths. For an edition containing "SQL Azure" it
 * maps the compatibility level through a dictionary; otherwise it parses the native version string
 * and picks the first matching range. A result other than Undetected is kept in a field and
 * returned on later calls. DetectDatabaseVersionSupportState uses the same range list but compares
 * only against its outer bounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.SystemInfoCollector.Detectors
{
    public class DbVersionDetector : IDbVersionDetector
    {
        readonly IOrionDbDataProvider orionDataProvider;
        readonly IDbAccessDetector dbAccessDetector;
        readonly ILogger log;
        /// <summary>
        /// Cached result of DetectInstalledDatabase; while it holds Undetected, every call queries
        /// the providers again.
        /// </summary>
        DbVersions detectedDbVersion;

        /// <summary>
        /// Native version ranges in ascending order. MapDbVersionToVersionName takes the first
        /// range whose Contains accepts the version, so order matters where bounds touch.
        /// </summary>
        readonly IEnumerable<DbVersionRange> knownDbVersions = new List<DbVersionRange>
        {
            new DbVersionRange(new Version(9, 0, 0, 0), new Version(10, 0, 0, 0), DbVersions.SQL2005),
            new DbVersionRange(new Version(10, 0, 0, 0), new Version(10, 50, 0, 0), DbVersions.SQL2008),
            new DbVersionRange(new Version(10, 50, 0, 0), new Version(11, 0, 0, 0), DbVersions.SQL2008R2),
            new DbVersionRange(new Version(11, 0, 0, 0), new Version(12, 0, 0, 0), DbVersions.SQL2012),
            new DbVersionRange(new Version(12, 0, 0, 0), new Version(13, 0, 0, 0), DbVersions.SQL2014),
            new DbVersionRange(new Version(13, 0, 0, 0), new Version(13, 0, 4000, 0), DbVersions.SQL2016),
            new DbVersionRange(new Version(13, 0, 4001, 0), new Version(13, 0, 5025, 0), DbVersions.AzureSql2016),
            new DbVersionRange(new Version(13, 0, 5026, 0), new Version(14, 0, 0, 0), DbVersions.SQL2016SP2),
            new DbVersionRange(new Version(14, 0, 0, 0), new Version(15, 0, 0, 0), DbVersions.SQL2017),
            new DbVersionRange(new Version(15, 0, 0, 0), new Version(16, 0, 0, 0), DbVersions.SQL2019),
            new DbVersionRange(new Version(16, 0, 0, 0), new Version(17, 0, 0, 0), DbVersions.SQL2022)
        };

        /// <summary>
        /// Read only on the Azure path, where the compatibility level is queried instead of the
        /// engine version; levels missing from this table are not matched.
        /// </summary>
        readonly Dictionary<int, DbVersions> compatibilityLevelMapping = new Dictionary<int, DbVersions>()
        {
            { 90, DbVersions.SQL2005 },
            { 100, DbVersions.SQL2008R2 },
            { 110, DbVersions.SQL2012 },
            { 120, DbVersions.SQL2014 },
            { 130, DbVersions.SQL2016 },
            { 140, DbVersions.SQL2017 },
            { 150, DbVersions.SQL2019 },
            { 160, DbVersions.SQL2022 },
        };

        public DbVersionDetector(IOrionDbDataProvider orionDataProvider, IDbAccessDetector dbAccessDetector, ILoggerFactory loggerFactory)
        {
            Require.NotNull(orionDataProvider, nameof(orionDataProvider));
            Require.NotNull(dbAccessDetector, nameof(dbAccessDetector));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.orionDataProvider = orionDataProvider;
            this.dbAccessDetector = dbAccessDetector;
            log = loggerFactory.Create(this);
        }

        public DbVersions DetectInstalledDatabase()
        {
            if (!dbAccessDetector.IsDbConfigured())
            {
                return DbVersions.Undetected;
            }

            try
            {
                if (detectedDbVersion == DbVersions.Undetected)
                {
                    // The edition is queried first. A null edition throws in IndexOf and ends in
                    // the catch below as Undetected.
                    if (IsAzureEnv(orionDataProvider.GetDbEdition()))
                    {
                        detectedDbVersion = MapDbCompatibilityLevelToVersionName(orionDataProvider.GetDbCompatibilityLevel());
                    }
                    else
                    {
                        // A null or malformed version string makes the Version constructor throw,
                        // which the catch turns into Undetected.
                        detectedDbVersion = MapDbVersionToVersionName(orionDataProvider.GetDBVersion());
                    }
                }

                return detectedDbVersion;
            }
            catch
            {
                // Any exception from a provider or from parsing is reported as Undetected. The
                // cached field is left as it was, because the assignment never ran.
                log.Warn("DbVersionDetector cannot detect installed database. Error during establishing connection");
                return DbVersions.Undetected;
            }
        }

        public VersionSupportState DetectDatabaseVersionSupportState()
        {
            if (!dbAccessDetector.IsDbConfigured())
            {
                return VersionSupportState.Unknown;
            }

            string dbVersion = orionDataProvider.GetDBVersion();
            if (dbVersion == null)
            {
                return VersionSupportState.Unknown;
            }

            Version detectedDbVersion = new Version(dbVersion).EnsureTrailingZeros();
            // Sorting by lower bound makes the First and Last picks independent of the list's
            // declared order.
            var orderedDbVersion = knownDbVersions.OrderBy(x => x.LowerVersionBound);
            var minSupportedVersion = orderedDbVersion.First();
            var maxSupportedVersion = orderedDbVersion.Last();

            if (detectedDbVersion < minSupportedVersion.LowerVersionBound)
            {
                return VersionSupportState.Older;
            }

            if (detectedDbVersion > maxSupportedVersion.UpperVersionBound)
            {
                return VersionSupportState.Newer;
            }

            return VersionSupportState.Known;
        }

        static bool IsAzureEnv(string dbEdition)
        {
            return dbEdition.IndexOf("SQL Azure", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        DbVersions MapDbVersionToVersionName(string nativeVersion)
        {
            var nativeVersionToCompare = new Version(nativeVersion).EnsureTrailingZeros();

            return knownDbVersions
                .FirstOrDefault(x => x.Contains(nativeVersionToCompare))
                ?.DbVersion ?? DbVersions.Undetected;
        }

        /// <summary>
        /// On a miss, TryGetValue leaves the enum's default value in dbVersion, so an unlisted
        /// level such as 80 returns that default rather than a listed release.
        /// </summary>
        DbVersions MapDbCompatibilityLevelToVersionName(int compatibilityLevel)
        {
            this.compatibilityLevelMapping.TryGetValue(compatibilityLevel, out var dbVersion);
            return dbVersion;
        }
    }
}
