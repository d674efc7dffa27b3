/*
 * Guards installs whose chain contains VIM while an appliance integration is recorded.
 * CheckVmanIntegration applies three gates in order. First, the chain must have an item with
 * ProductId exactly "VIM". Second, IVmanIntegrationProvider.IsIntegrated must be true. Only then
 * are licenses read through ILicensesByServerRoleProvider. If the first non-expired VM license has
 * the slave feature set to 1, the result is a blocking error; otherwise the result is a
 * confirmation issue whose alternate answer is flagged as blocking. Any exception in these steps
 * is logged and yields an empty array.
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
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

#endregion

namespace ValteMex.Administration.Installer.AuxiliarySuites.Virtualization
{
    public class VmanApplianceIntegrationCheckSuite : DiagnosticSuiteBase
    {
        private readonly ILogger log;
        private readonly ITranslator translator;
        private readonly IVmanIntegrationProvider integrationProvider;
        private readonly ILicensesByServerRoleProvider licensesByServerRoleProvider;

        /// <summary>
        /// Every dependency is checked by Require.NotNull. The logger is created once, for the
        /// concrete runtime type.
        /// </summary>
        public VmanApplianceIntegrationCheckSuite(
            Func<System.Type, ILogger> loggerFactory, 
            ITranslator translator,
            IVmanIntegrationProvider integrationProvider,
            ILicensesByServerRoleProvider licensesByServerRoleProvider
            )
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(integrationProvider, nameof(integrationProvider));
            Require.NotNull(licensesByServerRoleProvider, nameof(licensesByServerRoleProvider));

            this.log = loggerFactory(this.GetType());
            this.translator = translator;
            this.integrationProvider = integrationProvider;
            this.licensesByServerRoleProvider = licensesByServerRoleProvider;
        }

        public override string DisplayName => this.translator.Translate("VMAN Appliance Integration not supported");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.MainPollerVMAN;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return this.CheckVmanIntegration;
        }

        private ICustomerIssue[] CheckVmanIntegration(InstallChainModel installChainModel)
        {
            try
            {
                // IsVimInstalled matches the ID exactly and case-sensitively, so an item with
                // "vim" would not start the check.
                if (!IsVimInstalled(installChainModel))
                {
                    this.log.Debug(
                        "VIM is not being installed, skipping.");
                    return new ICustomerIssue[0];
                }

                // This is read only when VIM is in the chain. With VmanIntegrationProvider, a
                // missing, non-true or unreadable setting gives false, and the method ends here
                // with no issue.
                if (!this.integrationProvider.IsIntegrated())
                {
                    this.log.Debug(
                        "VMAN integration is not present, skipping.");
                    return new ICustomerIssue[0];
                }

                // A missing non-expired VM license makes this false, so that case falls through to
                // the confirmation issue rather than to this error.
                if (this.IsSlaveLicenseOnOrion())
                {
                    // Unlike the confirmation below, this issue sets IsError and has no alternate
                    // answer. Its Name is the instruction text itself rather than DisplayName.
                    return new ICustomerIssue[]
                    {
                        new CustomerIssue
                        {
                            Name = this.translator.Translate(
                                "Move VMAN's primary license from the VMAN Appliance to VMAN in the Orion Platform."),
                            Description = this.translator.Translate(
                                "The VMAN Appliance is no longer supported, and integration with the appliance will be disabled. Because VMAN's primary license is still applied to the VMAN Appliance, disabling the integration now would put your VMAN installation into an unlicensed state. The installation will not continue."),
                            Resolution = this.translator.Translate(
                                "Quit this installation, and migrate VMAN's primary license from the appliance to VMAN in the Orion Platform. Then run the installation again."),
                            FinishTime = DateTime.Now,
                            IsKnownUpgradeIssue = true,
                            IsError = true,
                            AdditionalLinks =
                                new System.Collections.Generic.Dictionary<string, string>
                                {
                                    {
                                        this.translator.Translate(
                                            "How to move the primary license from the VMAN Appliance to VMAN in the Orion Platform."),
                                        "https://www.vendor.example/documentation/kbloader.aspx?kb=MT119586"
                                    }
                                }
                        }
                    };
                }

                // This is the outcome once an integration exists and the license is not a slave.
                // Severity is Confirmation, the fixed ConfirmationId labels this confirmation, and
                // IsAlternateAnswerBlockingNext is set alongside the "Abort" alternate answer.
                return new ICustomerIssue[]
                {
                    new CustomerIssue
                    {
                        Name = this.translator.Translate("VMAN Appliance integration will be disabled."),
                        Description = this.translator.Translate(
                            "The VMAN Appliance is no longer supported.<br><br>\r\nThe current VMAN Appliance integration with this installation of VMAN in the Orion Platform will be disabled.<br><br>\r\nIt will no longer be possible to integrate a VMAN Appliance with this installation of VMAN."),
                        ConfirmationPreface = this.translator.Translate(
                            "Confirm disabling of the VMAN Appliance integration."),
                        DefaultBehavior = this.translator.Translate(
                            "I'm ready to disable the current VMAN Appliance integration and the VMAN Appliance integration functionality."),
                        AlternateBehavior = this.translator.Translate("Abort this installation."),
                        Severity = IssueSeverity.Confirmation,
                        FinishTime = DateTime.Now,
                        IsPossibleUpgradeIssue = true,
                        ConfirmationId = "VmanApplianceIntegrationDisabledConfirmation",
                        IsAlternateAnswerBlockingNext = true,
                        AdditionalLinks =
                            new System.Collections.Generic.Dictionary<string, string>
                            {
                                {
                                    this.translator.Translate(
                                        "Virtualization Manager Upgrade Guide"),
                                    "https://www.vendor.example/documentation/kbloader.aspx?kb=MT68045"
                                }
                            }
                    }
                };
            }
            catch (Exception e)
            {
                // A failure in any gate, including the license lookup, produces neither the error
                // nor the confirmation, only an empty result.
                this.log.Error(
                    "Error occured during VMAN compatibility check.",
                    e);
                return new ICustomerIssue[0];
            }
        }

        /// <summary>
        /// Only the first license whose ProductName is exactly "VM" and is not expired is examined;
        /// later VM licenses are ignored. Example: feature Core.FeatureManager.Features.VM.Slave=1
        /// gives true, and a value of 0 or 2 gives false. A feature name that differs only in case
        /// still matches.
        /// </summary>
        private bool IsSlaveLicenseOnOrion()
        {
            LicenseDetailModel activeVmanFeatures = this.licensesByServerRoleProvider.GetAllLicenses().FirstOrDefault(
                lm => lm.ProductName == "VM" && !lm.IsExpired);

            // When no such license exists, it is logged as an error but treated as not slave, so
            // the caller goes on to ask for confirmation.
            if (activeVmanFeatures == null)
            {
                this.log.Error("No non-expired VMAN license found.");
                return false;
            }
            else
            {
                // Every feature is written as Name=Value, joined by commas, so the log shows why
                // the license branch went the way it did.
                this.log.Debug("Active VMAN license contains following features: " + string.Join(", ", activeVmanFeatures.Features.Select(f => $"{f.FeatureName}={f.FeatureValue}")));
            }

            return activeVmanFeatures.Features.Any(
                f => f.FeatureName.Equals("Core.FeatureManager.Features.VM.Slave", StringComparison.OrdinalIgnoreCase)
                     && f.FeatureValue == 1);
        }


        /// <summary>
        /// This is case-sensitive equality, unlike the case-insensitive product matching in the EOC
        /// classic check.
        /// </summary>
        private static bool IsVimInstalled(InstallChainModel installChainModel)
        {
            return installChainModel.InstallChain.Any(item => item.ProductId == "VIM");
        }
    }
}
