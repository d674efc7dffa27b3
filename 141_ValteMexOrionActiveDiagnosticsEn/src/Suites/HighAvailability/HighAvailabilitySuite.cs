/*
 * Runs high-availability diagnostics against the database and against the Orion website on each
 * pool member. Each diagnostic first checks, through PoolDal queries, that HA is installed on the
 * local machine and that an enabled pool exists. The IIS consistency check then loads every
 * enabled pool with its members and fetches each member's website settings through an admin
 * service proxy. It collects those settings into a WebsiteSettingsCollection and passes it to the
 * validation runner, then merges the results from all pools into one composed result. All three
 * diagnostics depend on the database latency check.
 */
using ValteMex.Administration.Contract.WCF;
using ValteMex.Logging;
using ValteMex.Orion.ActiveDiagnostics.Common;
using ValteMex.Orion.ActiveDiagnostics.Common.ExecutionContext;
using ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability.WebsiteSettingsCollectionValidators;
using ValteMex.Orion.ActiveDiagnostics.Strings;
using ValteMex.Orion.HighAvailability.Api.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.ActiveDiagnostics.Engine.Suites.HighAvailability
{
    [DiagnosticSuite(typeof(Resources), "LIBCODE_PS0_112")]
    public class HighAvailabilitySuite : DiagnosticSuite
    {
        private static readonly Log s_logger = new Log(typeof(HighAvailabilitySuite));

        /// <summary>
        /// Reports Error, not Success, when this machine has HA installed and any enabled pool
        /// exists. The resolution text includes the primary website address, which is an empty
        /// string if that lookup fails. The preflight role is set to stop execution on error.
        /// </summary>
        [Diagnostic(typeof(Resources), "LIBCODE_PS0_113", ExecutionOptions = SuiteExecutionScenarioOptions.High_HA_Pooling_Configured_Would_Not_Solve_It_OR_Do_People_CareAboudA_SW_Services_Failing_Because_Installation_On_TOO_Slow_Storage,
            PreflightRole = PreflightSuiteRole.StopExecutionOnError, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfExistEnabledPool()
        {
            var poolDal = new PoolDal();
            if (HighAvailabilityHelper.IsHaInstalledOnMachine() && poolDal.IsAnyEnabledPool())
            {
                var url = poolDal.GetPrimaryWebSiteAddress();
                return new DiagnosticResult() { CurrentStatus = DiagnosticStatus.Error, Explanation = Resources.LIBCODE_PS0_114, Resolution = string.Format(Resources.LIBCODE_PS0_115, url) };
            }
            return new DiagnosticResult { CurrentStatus = DiagnosticStatus.Success };
        }

        /// <summary>
        /// Reports Error only when HA is installed, an enabled pool exists and the database holds
        /// more than one MainPoller pool member. Every other combination falls through to Success,
        /// including a query that failed and returned false.
        /// </summary>
        [Diagnostic(typeof(Resources), "HA_MainPooler_DuplicatesCheck", Priority = 3, ExecutionOptions = SuiteExecutionScenarioOptions.High_HA_Pooling_Configured_Would_Not_Solve_It_OR_Do_People_CareAboudA_SW_Services_Failing_Because_Installation_On_TOO_Slow_Storage | SuiteExecutionScenarioOptions.Low_HA_Pooling_Configured_Would_Solve_It,
            PreflightRole = PreflightSuiteRole.StopExecutionOnSkip, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfPoolMemberTypeHasDuplicatesInDb()
        {
            var poolDal = new PoolDal();
            if (HighAvailabilityHelper.IsHaInstalledOnMachine() && poolDal.IsAnyEnabledPool() && poolDal.HasMainPollerDuplicatesInDb())
            {
                return new DiagnosticResult
                {
                    CurrentStatus = DiagnosticStatus.Error,
                    Explanation = Resources.HA_MainPooler_DuplicatesCheck_Error,
                    Resolution = Resources.HA_MainPooler_DuplicatesCheck_Resolution,
                    KnowledgeBaseId = "SF12582"
                };
            }
            return Success(Resources.HA_MainPooler_DuplicatesCheck_Success);
        }

        [Diagnostic(typeof(Resources), "HA_IISSettings_ConsistencyCheck", ExecutionOptions = SuiteExecutionScenarioOptions.High_HA_Pooling_Configured_Would_Not_Solve_It_OR_Do_People_CareAboudA_SW_Services_Failing_Because_Installation_On_TOO_Slow_Storage | SuiteExecutionScenarioOptions.Low_HA_Pooling_Configured_Would_Solve_It,
            PreflightRole = PreflightSuiteRole.StopExecutionOnSkip, Priority = 3, DependsOn = "DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfConsistentIISSettings()
        {
            var poolDal = new PoolDal();
            // Without HA or an enabled pool there is nothing to compare, so the check passes with
            // a message saying so.
            if (!HighAvailabilityHelper.IsHaInstalledOnMachine() || !poolDal.IsAnyEnabledPool())
            {
                return Success(Resources.HA_IISSettings_NoHA);
            }

            var results = new List<IDiagnosticResult>();
            // The proxy factory and the runner are built once and shared by every pool in the
            // loop.
            var proxyFactory = new SWAdminProxyFactory();
            var validationRunner = new WebsiteSettingsCollectionValidationRunner();

            try
            {
                // GetActivePoolsWithMembers has no error handling of its own, and the runner's Run
                // is a lazy iterator that AddRange enumerates here. A database failure or an
                // exception thrown by a validator therefore lands in the catch below and turns the
                // whole diagnostic into a single Warning.
                foreach (var pool in poolDal.GetActivePoolsWithMembers())
                {
                    results.AddRange(CheckIISSettingsConsistencyForPool(pool, proxyFactory, validationRunner));
                }
            }
            catch (Exception e)
            {
                s_logger.Error("Diagnostic failed.", e);
                return Warning(Resources.LIBCODE_RB0_10, e.Message);
            }

            // An empty list means every member answered and every validator passed for every pool.
            if (!results.Any())
            {
                return Success(Resources.HA_IISSettings_Success);
            }
            return CreateComposedResult(results.ToArray());
        }

        /// <summary>
        /// Returns either a single Warning for the pool or the failing validator results for the
        /// pool. The Warning is returned if any member cannot be reached or returns no settings,
        /// and the first such member stops the loop, so later members are not contacted. Validators
        /// therefore only ever see a collection that holds every member of the pool.
        /// </summary>
        private IEnumerable<IDiagnosticResult> CheckIISSettingsConsistencyForPool(Pool pool, SWAdminProxyFactory proxyFactory, WebsiteSettingsCollectionValidationRunner validationRunner)
        {
            var websiteSettingsCollection = new WebsiteSettingsCollection();

            foreach (var poolMember in pool.Members)
            {
                try
                {
                    // The proxy is disposed after each member, so only one connection is open at a
                    // time.
                    using (var envSettingsProviderProxy = proxyFactory.CreateEnvironmentSettingsProviderServiceProxy(poolMember.HostName))
                    {
                        var settings = envSettingsProviderProxy.GetOrionWebsiteSettings();
                        if (settings == null)
                        {
                            s_logger.ErrorFormat("Could not retrieve information from the {0} website.", poolMember.PoolMemberType);
                            return new IDiagnosticResult[]
                            {
                                CreateCouldNotRetrieveInfoFromWebsiteResult(pool.DisplayName, poolMember.PoolMemberType)
                            };
                        }
                        websiteSettingsCollection.Add((poolMember, settings));
                    }
                }
                catch (Exception e)
                {
                    s_logger.Error($"Diagnostic failed for PoolId {pool.PoolId}.", e);

                    return new IDiagnosticResult[]
                    {
                        CreateDiagnosticFailedForPoolResult(pool.DisplayName, e.Message)
                    };
                }
            }

            // Run is lazy, so the validators execute only when the caller enumerates these
            // results.
            return validationRunner.Run(websiteSettingsCollection, pool.DisplayName);
        }

        private static IDiagnosticResult CreateDiagnosticFailedForPoolResult(string poolName, string message)
        {

            return new DiagnosticResult
            {
                DisplayName = poolName,
                CurrentStatus = DiagnosticStatus.Warning,
                Explanation = string.Format(Resources.HA_IISSettings_DiagnosticsFailedForPool, poolName, message)
            };
        }

        private static IDiagnosticResult CreateCouldNotRetrieveInfoFromWebsiteResult(string poolName, string memberName)
        {

            return new DiagnosticResult
            {
                DisplayName = poolName,
                CurrentStatus = DiagnosticStatus.Warning,
                Explanation = string.Format(Resources.HA_IISSettings_CouldNotRetrieveInfoFromWebsite, memberName)
            };
        }

        /// <summary>
        /// The composed status is computed from the child results. An Explanation is set only for
        /// Warning or Error, so any other computed status leaves it unset.
        /// </summary>
        private static IDiagnosticResult CreateComposedResult(IDiagnosticResult[] childResults)
        {

            var diagnosticResult = new DiagnosticResult
            {
                ChildResults = childResults
            };
            var computedDiagnosticStatus = diagnosticResult.GetComputedStatus();

            if (computedDiagnosticStatus == DiagnosticStatus.Warning)
            {
                diagnosticResult.Explanation = Resources.HA_IISSettings_Warning;
            }
            else if (computedDiagnosticStatus == DiagnosticStatus.Error)
            {
                diagnosticResult.Explanation = Resources.HA_IISSettings_Failure;
            }

            return diagnosticResult;
        }
    }
}
