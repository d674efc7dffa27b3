/*
 * Warns about mixing Beta and production software by comparing what is installed with the products
 * in the install chain. With no Beta installed, BetaCheck warns only when an existing installation
 * is present and the chain holds at least one Beta product. With Beta installed, it warns that
 * Beta to Beta upgrades are unsupported when every product in the chain is Beta. Otherwise, it
 * reports that upgrading from Beta to production is unsupported. Only packages of type Product are
 * counted, and each warning is a single issue with severity BetaIssue.
 */
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using System;
using System.Linq;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class BetaCheckSuite : DiagnosticSuiteBase
    {
        private readonly ILogger log;
        private readonly ITranslator translator;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IInstallationSession installationSession;

        public override string DisplayName => translator.Translate("Beta Check");

        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        public BetaCheckSuite(IInstallationSession installationSession, ITranslator translator,
            Func<Type, ILogger> loggerFactory, ISystemInfoCollector systemInfoCollector)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(installationSession, nameof(installationSession));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));

            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
            this.installationSession = installationSession;
            log = loggerFactory(GetType());
        }

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return BetaCheck;
        }

        private ICustomerIssue[] BetaCheck(InstallChainModel installChain)
        {
            // IsBetaInstalled calls the system info collector on each read, and it is read once
            // per run here.
            if (!IsBetaInstalled)
            {
                // This is computed before checking for an existing installation, so the chain scan
                // and its log line happen even on a machine with nothing installed.
                bool isAnyBetaToBeInstalled = IsAnyBetaToBeInstalled(installChain);
                log.Info("Beta not installed");
                // A machine without an existing installation gets no warning even when Beta
                // products are chosen. Example: with nothing installed and two Beta products in
                // the chain, this returns an empty array.
                if (installationSession.CurrentOrionConfiguration.IsOrionInstalled && isAnyBetaToBeInstalled)
                {
                    log.Info("Production is installed and beta is to be installed");
                    return new ICustomerIssue[]
                    {
                        new CustomerIssue
                        {
                            // Marked only as a possible upgrade issue, unlike the Beta to
                            // production case, which is flagged as a known upgrade issue.
                            Name = translator.Translate("Installing Beta software in a Production environment"),
                            Description =
                                translator.Translate(
                                    "Once Beta software is installed, further upgrades are no longer supported. ValteMex strongly recommends you do not install Beta software in production environments."),
                            IsPossibleUpgradeIssue = true,
                            Severity = IssueSeverity.BetaIssue,
                            FinishTime = DateTime.Now
                        }
                    };
                }

                return System.Array.Empty<ICustomerIssue>();
            }

            // With Beta installed, an empty chain or one with no Product packages also passes this
            // test, since both counts are zero, and so it yields the Beta to Beta warning.
            if (IsOnlyBetaToBeInstalled(installChain))
            {
                log.Info("Beta is installed and beta is to be installed");
                return new ICustomerIssue[]
                {
                    new CustomerIssue
                    {
                        Name = translator.Translate("Installing Beta software in a Beta environment"),
                        Description =
                            translator.Translate("Beta to Beta upgrades are not supported. Issues may occur."),
                        IsPossibleUpgradeIssue = true,
                        Severity = IssueSeverity.BetaIssue,
                        FinishTime = DateTime.Now
                    }
                };
            }

            // Reached when Beta is installed and the chain holds at least one Product that is not
            // Beta.
            log.Info("Beta is installed and production (not beta) is to be installed");
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    // Flagged as a known upgrade issue, and its text tells the user to uninstall
                    // the Beta software to continue.
                    Name = translator.Translate("Upgrade from Beta to Production is not supported"),
                    Description =
                        translator.Translate(
                            "Upgrading from Beta software to Production is not supported. Uninstall ValteMex Beta software to continue."),
                    IsKnownUpgradeIssue = true,
                    Severity = IssueSeverity.BetaIssue,
                    FinishTime = DateTime.Now
                }
            };
        }

        private bool IsBetaInstalled => systemInfoCollector.IsBetaInstalled();

        private bool IsOnlyBetaToBeInstalled(InstallChainModel installChain)
        {
            // Example: three Product packages of which two are Beta gives 3 against 2, so the
            // result is false; packages of other types are left out of both counts.
            var installChainItems = installChain.InstallChain
                .Where(p => p.Type == PackageType.Product).ToArrayIfNeeded();
            var betaItems = installChain.InstallChain.Where(p => p.Type == PackageType.Product && p.Stage == ProductStage.Beta).ToArrayIfNeeded();
            var isOnlyBetaInChain = installChainItems.Length == betaItems.Length;

            log.Info("Is only beta chosen to be installed: " + isOnlyBetaInChain);
            return isOnlyBetaInChain;
        }

        private bool IsAnyBetaToBeInstalled(InstallChainModel installChain)
        {
            // Uses the same Beta filter as IsOnlyBetaToBeInstalled; changing one without the other
            // would let the two methods disagree about what counts as Beta.
            var betaItems = installChain.InstallChain.Where(p => p.Type == PackageType.Product && p.Stage == ProductStage.Beta)
                .ToArrayIfNeeded();

            bool isAnyBetaInChain = betaItems.Length != 0;
            log.Info("Is any beta chosen to be installed: " + isAnyBetaInChain);
            return isAnyBetaInChain;
        }
    }
}
