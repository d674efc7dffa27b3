/*
 * Decides whether to block an install chain that would put EOC onto a machine whose registry
 * records EOC but whose current setup lists no EOC product. The base class gets the check through
 * GetAction, which returns CheckEocClassicUpdate. That method finds the first EOC item in the
 * chain and asks ShouldBlockUpdate. It then returns either EmptyResult or the single error issue
 * built by GetUnsupportedUpdateIssues. The only state is the four dependencies stored by the
 * constructor, and each check reads them afresh.
 */
#region

using System;
using System.Linq;

using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

#endregion

namespace ValteMex.Administration.Installer.AuxiliarySuites.EOC
{
    public class EocClassicUpdateCheckSuite : DiagnosticSuiteBase
    {
        private readonly ICurrentSetupInfo currentSetupInfo;

        private readonly IEocRegistrySettings eocRegistrySettings;

        private readonly ILogger logger;

        private readonly ITranslator translator;

        /// <summary>
        /// Each dependency passes through Require.NotNull before it is stored. The logger is made
        /// once from the factory for the concrete runtime type.
        /// </summary>
        public EocClassicUpdateCheckSuite(
            ICurrentSetupInfo currentSetupInfo,
            IEocRegistrySettings eocRegistrySettings,
            ITranslator translator,
            Func<System.Type, ILogger> loggerFactory)
        {
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(eocRegistrySettings, nameof(eocRegistrySettings));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            this.currentSetupInfo = currentSetupInfo;
            this.eocRegistrySettings = eocRegistrySettings;
            this.translator = translator;
            this.logger = loggerFactory(this.GetType());
        }

        /// <summary>
        /// This is translated on every read and is also used as the Name of the issue this suite
        /// raises, so changing the text changes both.
        /// </summary>
        public override string DisplayName
            => this.translator.Translate("EOC Legacy Upgrade Not Supported");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.SingleServer;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
            => this.CheckEocClassicUpdate;

        /// <summary>
        /// Example: the chain holds EOC 3.0, the registry reports a version, and the current setup
        /// lists no EOC, so one issue naming 3.0 is returned. If the chain has no EOC item, the
        /// result is EmptyResult and the registry is never read.
        /// </summary>
        private ICustomerIssue[] CheckEocClassicUpdate(InstallChainModel installChainModel)
        {
            var eocToInstallOrNull = EocClassicUpdateCheckSuite.GetEocToInstallOrNull(installChainModel);
            if (!this.ShouldBlockUpdate(eocToInstallOrNull))
            {
                return EmptyResult;
            }
            // This is reached only when ShouldBlockUpdate is true, and that requires the item to
            // be non-null, so the item can be dereferenced inside.
            return this.GetUnsupportedUpdateIssues(eocToInstallOrNull);
        }

        private ICustomerIssue[] GetUnsupportedUpdateIssues(InstallChainItem eocToInstall)
        {
            // The version of the EOC being installed fills the {0} placeholder in both the
            // description and the resolution texts.
            var eocVersion = eocToInstall.ProductVersion;
            var issues = new ICustomerIssue[]
                         {
                             new CustomerIssue
                             {
                                 Name = this.DisplayName,
                                 Description = this.translator.Translate(
                                     "Upgrading to EOC {0} from a version of EOC 1.6.3 or earlier is not supported.",
                                     eocVersion),
                                 Resolution = this.translator.Translate(
                                     "Perform a new installation of EOC {0} with a new database. See the EOC Installation Guide for details.",
                                     eocVersion),
                                 HasKnowledgeBaseLink = false,
                                 FinishTime = DateTime.Now,
                                 IsError = true,
                                 IsCompatibilityIssue = false,
                                 IsKnownUpgradeIssue = true
                             }

                         };
            return issues;
        }

        /// <summary>
        /// Only the first matching item is taken, so a chain with several EOC items is judged by
        /// the first one. ProductId matching is case-insensitive, as done by IsEoc.
        /// </summary>
        private static InstallChainItem GetEocToInstallOrNull(
            InstallChainModel installChainModel)
            => installChainModel.InstallChain.FirstOrDefault(x => IsEoc(x.ProductId));

        /// <summary>
        /// The &amp;&amp; chain short-circuits in order. The registry is read and logged only when
        /// the chain contains EOC. The current setup is consulted only when the registry holds a
        /// non-empty version.
        /// </summary>
        private bool ShouldBlockUpdate(
            InstallChainItem eocToInstallOrNull)
            => IsEocToBeInstalled(eocToInstallOrNull) && this.HasEocEntryInRegistry() && !this.IsEocInCurrentSetup();

        /// <summary>
        /// When any product in the current setup has the EOC ID, the install is not blocked, even
        /// if a registry entry exists.
        /// </summary>
        private bool IsEocInCurrentSetup()
            => this.currentSetupInfo.Products.Any(x => IsEoc(x.Id));

        private static bool IsEocToBeInstalled(
            InstallChainItem eocToInstallOrNull)
            => eocToInstallOrNull != null;

        /// <summary>
        /// The comparison uses the invariant culture and ignores case, so "eoc" and "Eoc" both
        /// count as EOC.
        /// </summary>
        private static bool IsEoc(string productId)
            => productId.Equals("EOC", StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// A null or empty registry version means there is no entry. Any other string, for example
        /// "1.6.3", counts as present and is neither parsed nor compared.
        /// </summary>
        private bool HasEocEntryInRegistry()
        {
            var eocVersion = this.eocRegistrySettings.GetVersion();
            this.logger.Debug($"Eoc version from registry \"{eocVersion}");
            return !string.IsNullOrEmpty(eocVersion);
        }
    }
}
