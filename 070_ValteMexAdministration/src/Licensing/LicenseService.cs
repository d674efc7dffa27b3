/*
 * Exposes license queries as a single-instance, concurrent WCF service: all licenses, product and
 * bundle licenses, assigned licenses, available licenses, and whether the host is in an HA pool.
 * License data comes from the licensing API wrapper and assignment records from the assignments
 * provider. Assigned and unassigned views match an assignment's LicenseKey against a license's
 * ActivationKey. Every public method except GetAvailableLicenses logs failures and rethrows them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.SystemInfoCollector.Detectors;

namespace ValteMex.Administration.Licensing
{
    [System.ServiceModel.ServiceBehavior(
        InstanceContextMode = System.ServiceModel.InstanceContextMode.Single,
        IncludeExceptionDetailInFaults = true,
        AutomaticSessionShutdown = true,
        ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple)]
    internal class LicenseService : ILicenseService
    {
        private readonly ILicensingApiWrapper licensingApi;
        private readonly ILicenseAssignmentsProvider licenseAssignmentsProvider;
        private readonly ILogger logger;
        private readonly IPoolMemberChecker poolMemberChecker;

        private const string EmptyActivationKey = "0000-0000-0000-0000-0000-0000-0000-0000";

        [UsedImplicitly]
        public LicenseService(ILicensingApiWrapper licensingApi,
                              ILicenseAssignmentsProvider licenseAssignmentsProvider,
                              IPoolMemberChecker poolMemberChecker,
                              Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(licensingApi, nameof(licensingApi));
            Require.NotNull(licenseAssignmentsProvider, nameof(licenseAssignmentsProvider));
            Require.NotNull(poolMemberChecker, nameof(poolMemberChecker));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.licensingApi = licensingApi;
            this.licenseAssignmentsProvider = licenseAssignmentsProvider;
            this.poolMemberChecker = poolMemberChecker;
            logger = loggerFactory(GetType());
        }

        public IEnumerable<LicenseDetailModel> GetAllLicenses()
        {
            try
            {
                return GetAllLicensesInternal();
            }
            catch (Exception ex)
            {
                logger.Error("Getting all licenses failed", ex);
                throw;
            }
        }

        public IEnumerable<SeLicenseDetailModel> AssignedLicenses()
        {
            try
            {
                return GetAssignedLicenses();
            }
            catch (Exception ex)
            {
                logger.Error("Reading assigned licenses failed", ex);
                throw;
            }
        }

        public IEnumerable<LicenseDetailModel> GetAvailableLicenses()
        {
            // Available means unassigned, not expired, and of a type other than None. Both sources
            // are read when this method is called, but the filter itself runs lazily when the
            // result is enumerated.
            return GetUnassignedLicenses()
                .Where(lic => !lic.IsExpired && lic.LicenseType != LicenseTypeEnum.None);
        }

        public IEnumerable<LicenseDetailModel> GetProductAndBundleLicenses()
        {
            try
            {
                logger.Info("Getting product and bundle licenses");
                // The wrapper's result is returned directly, with no assignment filtering.
                var allLicenses = licensingApi.GetProductAndBundleLicenses();
                logger.Debug("Getting product and bundle licenses finished");
                return allLicenses;
            }
            catch (Exception ex)
            {
                logger.Error("Getting all licenses failed", ex);
                throw;
            }
        }

        public bool IsHostInHaPool()
        {
            try
            {
                return GetIsHostInHaPool();
            }
            catch (Exception ex)
            {
                logger.Error("Checking if host is in HA pool failed", ex);
                throw;
            }
        }

        private IEnumerable<SeLicenseDetailModel> GetAssignedLicenses()
        {
            logger.Info("Reading assigned licenses");

            // The licenses are materialized because they are searched once for each assignment
            // below.
            var allLicenses = licensingApi.GetAllLicenses().ToArrayIfNeeded();
            var licenseAssignments = licenseAssignmentsProvider.GetOrionLicenseAssignments();
            // Assignments whose LicenseKey equals EmptyActivationKey are dropped. The rest are
            // materialized, so the loop below updates the same objects that are returned.
            var assignedLicensesFromDb = ((licenseAssignments as SeLicenseDetailModel[])
                                          ?? licenseAssignments)
                .Where(l => l.LicenseKey != EmptyActivationKey)
                .ToArrayIfNeeded();

            foreach (var assignedLicense in assignedLicensesFromDb)
            {
                // First throws InvalidOperationException when an assigned key has no matching
                // license; AssignedLicenses logs and rethrows it.
                var assignedLicenseDetails = allLicenses.First(x => x.ActivationKey == assignedLicense.LicenseKey);
                // The temp-key flag and maintenance expiration are copied from the matching
                // license onto the assignment record.
                assignedLicense.IsTempKey = assignedLicenseDetails.IsTempKey;
                assignedLicense.MaintananceExpirationDate = assignedLicenseDetails.MaintenanceExpiration;
            }

            logger.Debug("Reading assigned licenses finished");

            return assignedLicensesFromDb;
        }

        private IEnumerable<LicenseDetailModel> GetAllLicensesInternal()
        {
            logger.Info("Getting all licenses");
            var allLicenses = licensingApi.GetAllLicenses();
            logger.Debug("Getting all licenses finished");
            return allLicenses;
        }

        private IEnumerable<LicenseDetailModel> GetUnassignedLicenses()
        {
            var allLicenses = licensingApi.GetAllLicenses().ToArrayIfNeeded();
            // The assignments are materialized because All scans them once for each license.
            var assignedLicensesFromDb = licenseAssignmentsProvider.GetOrionLicenseAssignments().ToArrayIfNeeded();

            // A license is unassigned when no assignment key equals its activation key; e.g.
            // licenses K1 and K2 with one assignment K1 yield K2. Here assignments are not
            // filtered by EmptyActivationKey.
            return allLicenses.Where(lic => assignedLicensesFromDb.All(assigned => assigned.LicenseKey != lic.ActivationKey));
        }

        private bool GetIsHostInHaPool()
        {
            logger.Info("Checking if host is in HA pool");
            // The answer comes entirely from the pool member checker and is logged at debug level.
            var isHostInHaPool = poolMemberChecker.IsHostInHaPool();
            logger.Debug($"Host is in Ha pool: {isHostInHaPool}");
            return isHostInHaPool;
        }
    }
}
