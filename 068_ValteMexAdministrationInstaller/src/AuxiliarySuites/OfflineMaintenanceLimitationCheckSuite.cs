/*
 * Reports a known upgrade issue when an offline bundle runs on a server that is not a scalability
 * engine and the install chain carries product versions missing from the offline content.
 * GetOfflineMaintenanceIssue, the delegate from GetAction, first builds a map from product id to
 * display version. The map holds the newest chain entry per product that has no exact id and
 * version match in the offline content. Three gating tests then follow, and any failing test gives
 * an empty array. Otherwise CreateIssue turns the map into a single issue whose resolution lists
 * those products as id:version pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ExecutionScenario = Valtemex.Administration.ActiveDiagnosticsManager.ExecutionScenario;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class OfflineMaintenanceLimitationCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOfflineBundleDetector offlineBundleDetector;
        private readonly IOfflineContentProvider offlineContentProvider;

        public OfflineMaintenanceLimitationCheckSuite(
            ITranslator translator,
            IServerRoleProvider serverRoleProvider,
            IOfflineBundleDetector offlineBundleDetector,
            IOfflineContentProvider offlineContentProvider)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(offlineBundleDetector, nameof(offlineBundleDetector));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(offlineContentProvider, nameof(offlineContentProvider));

            this.translator = translator;
            this.serverRoleProvider = serverRoleProvider;
            this.offlineBundleDetector = offlineBundleDetector;
            this.offlineContentProvider = offlineContentProvider;
        }

        public override string DisplayName => translator.Translate("Offline installer is unable to proceed");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetOfflineMaintenanceIssue;
        }

        private ICustomerIssue[] GetOfflineMaintenanceIssue(InstallChainModel installChainModel)
        {
            // The map is built before the gating tests, so the offline content is read on every
            // call, whatever those tests return.
            var productsWithMaintenanceApplied = GetProductsWithMaintenanceApplied(installChainModel);
            // An issue is produced only when all three hold: the bundle is offline, the role is
            // not a scalability engine, and at least one product differs from the offline content.
            if (!offlineBundleDetector.IsOfflineBundle() || serverRoleProvider.InstallationRole.IsScalabilityEngine ||
                !productsWithMaintenanceApplied.Any())
            {
                return new ICustomerIssue[0];
            }

            return CreateIssue(productsWithMaintenanceApplied);
        }
        

        /// <summary>
        /// Example: the chain has items A 1.0, A 1.2 and B 2.0, after filtering with
        /// OnlyProductsOrProductUpdatesOrBundles. Grouping keeps A 1.2 and B 2.0. If the offline
        /// content lists B 2.0 but not A 1.2, the result maps A to the display version of 1.2. Keys
        /// are unique because each group contributes one item.
        /// </summary>
        private Dictionary<string,string> GetProductsWithMaintenanceApplied(InstallChainModel installChainModel)
        {
            // Group by product id - if more than one version included in the install chain then take latest
            return installChainModel.InstallChain.OnlyProductsOrProductUpdatesOrBundles().GroupBy(x => x.ProductId)
                .Select(gr => gr.MaxBy(x => x.ProductVersion))
                .Where(HasDifferentVersionsThanOfflineContent)
                .ToDictionary(x => x.ProductId, x => x.ProductDisplayVersion);
        }

        /// <summary>
        /// An item counts as different when no offline content entry reports IsEqual for its id and
        /// version. GetContent is called once per tested item. Empty offline content makes every
        /// item different.
        /// </summary>
        private bool HasDifferentVersionsThanOfflineContent(InstallChainItem installChainItem)
        {
            return !offlineContentProvider.GetContent()
                .Any(x => x.IsEqual(installChainItem.ProductId, installChainItem.ProductVersion));
        }

        private ICustomerIssue[] CreateIssue(Dictionary<string,string> productsWithMaintenanceApplied)
        {
            // Produces text such as "A:1.2, C:3.0". Dictionary enumeration order is not
            // guaranteed, so the listed order may differ from the chain order.
            var productsAndVersions = string.Join(", ",
                productsWithMaintenanceApplied.Select(x => $"{x.Key}:{x.Value}").ToArray());

            var result = new[]
            {
                new Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue
                {
                    // Name reuses DisplayName, so the issue title and the suite title match. The
                    // portal address is passed as a format argument, so only the surrounding
                    // wording is translated. The issue is flagged as known but not as a possible
                    // upgrade issue.
                    Name = DisplayName,
                    Description = translator.Translate(
                        "The offline installation cannot continue because some files required for ValteMex Platform are missing."),
                    Resolution = translator.Translate("Use one of the following options to proceed with your upgrade:") +
                                 "\n" + translator.Translate("- Log into {0} and use the offline installer for: {1}",
                                     "https://customerportal.vendor.example/home", productsAndVersions) +
                                 "\n" + translator.Translate("- Log into {0} and use any online installer.",
                                     "https://customerportal.vendor.example/home"),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = true,
                    IsPossibleUpgradeIssue = false
                }
            };

            return result;
        }
    }
}
