/*
 * Adds one advisory issue during updates when ntaUpgradeVerification reports that the chain needs
 * a one-step manual NTA upgrade; otherwise it returns an empty array. The issue tells the user to
 * run the standalone NTA installer after the current installation completes. It also names the
 * location where that installer can be downloaded, looked up through the product model provider.
 * The upgrade decision itself is delegated entirely to ntaUpgradeVerification.
 */
using System;
using System.Linq;

using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer.Services;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class NtaManualUpgradeCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly IProductModelProvider productModelProvider;
        private readonly INtaUpgradeVerification ntaUpgradeVerification;

        public override string DisplayName => translator.Translate("NTA Upgrade");
        public override bool IsMandatory => true;
        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;
        private string NtaInstallerRepositoryPath => 
            productModelProvider.GetProductModel("NTA", new Version(4, 2, 2, 0))?.Installers?
                .FirstOrDefault(i => i.InstallType == ValteMex.ReleaseManagement.Model.ResourceType.NTAStandalone)?.Repository?.ToString() ?? "";

        public NtaManualUpgradeCheckSuite(
            ITranslator translator,
            IProductModelProvider productModelProvider,
            INtaUpgradeVerification ntaUpgradeVerification)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(productModelProvider, nameof(productModelProvider));
            Require.NotNull(ntaUpgradeVerification, nameof(ntaUpgradeVerification));

            this.translator = translator;
            this.productModelProvider = productModelProvider;
            this.ntaUpgradeVerification = ntaUpgradeVerification;
        }
        
        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return NtaUpgradeCheck;
        }

        private ICustomerIssue[] NtaUpgradeCheck(InstallChainModel chain)
        {
            // The product model is not queried at all when no manual upgrade is needed.
            if (!ntaUpgradeVerification.IsNtaOneStepManualUpgrade(chain))
            {
                return Array.Empty<ICustomerIssue>();
            }

            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    // The issue has no Severity set; it is marked only as a possible upgrade
                    // issue, not a known one.
                    Name = DisplayName,
                    Description = translator.Translate("NTA automatic upgrade is not supported; the stand alone NTA installer needs to be run once the current installation is complete."),
                    Resolution = translator.Translate(
                        "Download the stand alone NTA installer from {0}. After the current installation is complete, manually launch the NTA stand alone installer to upgrade the NTA product.",
                        NtaInstallerRepositoryPath),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }
    }
}
