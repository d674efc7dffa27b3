/*
 * Runs a mandatory install-time diagnostic that warns when the VMAN integration's major.minor
 * version is older than that of the VIM product in the install chain. CheckVmanCompatibility,
 * returned by GetAction, first looks for VIM in the chain and then asks the integration provider
 * whether an integration exists, skipping when either is missing. It then fetches the VMAN
 * version. A null version yields a "cannot verify" warning, and an older version yields an upgrade
 * warning with a knowledge-base link. An exception inside the check is logged and reported as no
 * issue rather than thrown.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites.Virtualization
{
    public class VmanCompatibilityCheckSuite : DiagnosticSuiteBase
    {
        private readonly ILogger log;
        private readonly ITranslator translator;
        private readonly IVmanIntegrationProvider integrationProvider;

        public VmanCompatibilityCheckSuite(
            Func<Type, ILogger> loggerFactory,
            ITranslator translator,
            IVmanIntegrationProvider integrationProvider)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(integrationProvider, nameof(integrationProvider));
            
            // The logger is keyed by GetType(), so it takes the runtime type of the instance
            // rather than this declared class.
            log = loggerFactory.Invoke(GetType());
            this.translator = translator;
            this.integrationProvider = integrationProvider;
        }
        
        public override string DisplayName
        {
            get { return translator.Translate("Incompatible with VMAN"); }
        }

        public override bool IsMandatory { get { return true; } }

        public override ExecutionScenario ExecutionScenario
        {
            get { return ExecutionScenario.Install; }
        }
        
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return CheckVmanCompatibility;
        }
        
        private ICustomerIssue[] CheckVmanCompatibility(InstallChainModel installChainModel)
        {
            try
            {
                var vimVersion = GetInstalledVimVersion(installChainModel);

                // Null means no chain item has the ProductId "VIM", or the first such item carries
                // no version.
                if (vimVersion == null)
                {
                    log.Debug("VIM is not being installed, skipping.");
                    return new ICustomerIssue[0];
                }

                // Integration is confirmed before GetVersion is called, so a missing integration
                // is a silent skip, not a warning.
                if (!integrationProvider.IsIntegrated())
                {
                    log.Debug("VMAN integration is not present, skipping.");
                    return new ICustomerIssue[0];
                }
                
                var vmanVersion = integrationProvider.GetVersion();

                // An integration that exists but reports no version gives a warning named after
                // DisplayName instead of a comparison.
                if (vmanVersion == null)
                {
                    return new ICustomerIssue[]
                    {
                        new CustomerIssue
                        {
                            Name = DisplayName,
                            Description = translator.Translate("Cannot verify the VMAN version."),
                            Resolution = translator.Translate("Ensure that the Orion server and the VMAN appliance can communicate with each other."),
                            FinishTime = DateTime.Now,
                            IsWarning = true
                        }
                    };
                }

                // Both issues built here set IsWarning, so neither version problem is reported as
                // a hard failure.
                if (!IsVmanVersionCompatible(vimVersion, vmanVersion))
                {
                    return new ICustomerIssue[]
                    {
                        new CustomerIssue
                        {
                            Name = translator.Translate("Upgrade the VMAN appliance"),
                            Description = translator.Translate(
                                "Your current version of the VMAN Appliance differs from this version of the Orion Platform. Ensure that you have the latest Appliance version. If you're sure that you have the latest version of the VMAN Appliance, ignore this message."),
                            Resolution = translator.Translate(
                                "After this installation is complete, take one, not both, of the following actions: 1. Upgrade the VMAN appliance (recommended if you prefer to utilize the appliance for polling) 2. Switch polling over to ValteMex Orion. The VMAN appliance does not need to be upgraded, and can be disabled."),
                            HasKnowledgeBaseLink = true,
                            KnowledgeBaseLink = "https://support.example/documentation/kbloader.aspx?kb=MT68045",
                            FinishTime = DateTime.Now,
                            IsWarning = true,
                            IsPossibleUpgradeIssue = true,
                        }
                    };
                }
                
                return new ICustomerIssue[0];
            }
            catch (Exception ex)
            {
                log.Error("Error occured during VMAN compatibility check.", ex);
                return new ICustomerIssue[0];
            }
        }

        private static Version GetInstalledVimVersion(InstallChainModel installChainModel)
        {
            // Only the first item with an exact, case-sensitive "VIM" ProductId is used; later
            // duplicates are ignored.
            var vimInstallChainItem = installChainModel.InstallChain.FirstOrDefault(item => item.ProductId == "VIM");
            return vimInstallChainItem?.ProductVersion;
        }
        
        private static bool IsVmanVersionCompatible(Version vimVersion, Version vmanVersion)
        {
            var minimumVmanVersion = new Version(vimVersion.Major, vimVersion.Minor, 0, 0);
            var parsedVmanVersion = new Version(vmanVersion.Major, vmanVersion.Minor, 0, 0);
            return parsedVmanVersion >= minimumVmanVersion;
        }
    }
}
