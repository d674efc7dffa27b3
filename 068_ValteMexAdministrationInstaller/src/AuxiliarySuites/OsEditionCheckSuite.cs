/*
 * Flags installation on a personal operating-system edition. GetOsEditionIssue, returned by
 * GetAction, requires a non-null chain but otherwise ignores it. It asks the system info collector
 * for the edition. Only OsEditionType.Personal yields an issue, a single one marked as both a
 * known and a possible upgrade issue. Every other edition yields an empty array. Unlike the other
 * suites in this document, this suite reports IsMandatory as false.
 */
using System;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ExecutionScenario = Valtemex.Administration.ActiveDiagnosticsManager.ExecutionScenario;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class OsEditionCheckSuite : Valtemex.Administration.ActiveDiagnosticsManager.DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ISystemInfoCollector systemInfoCollector;

        public OsEditionCheckSuite(
            ITranslator translator,
            ISystemInfoCollector systemInfoCollector)
        {
            // Both dependencies are checked up front, so a missing service fails at construction.
            Contract.Utils.Require.NotNull(translator, nameof (translator));
            Contract.Utils.Require.NotNull(systemInfoCollector, nameof (systemInfoCollector));
            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
        }

        public override string DisplayName => translator.Translate("OS Edition Check Suite");

        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.All;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetOsEditionIssue;
        }

        private ICustomerIssue[] GetOsEditionIssue(InstallChainModel chain)
        {
            // The null check is the only use of chain. The outcome depends solely on the reported
            // edition, not on what is being installed.
            Contract.Utils.Require.Constraint<InvalidOperationException>(() => chain != null,
                $"{nameof (InstallChainModel)} missing, please make sure OSEditionCheckSuite has been initialized");
            // The comparison is exact equality with Personal, so every other edition value returns
            // the empty array.
            return systemInfoCollector.GetOperatingSystemEdition() == OsEditionType.Personal
                ? new ICustomerIssue[1]
                {
                    new CustomerIssue
                    {
                        Name = translator.Translate("Personal operating system"),
                        Description = translator.Translate(
                            "We do not support installations on Home or Standard versions of the operating system."),
                        Resolution = translator.Translate(
                            "Run the installer on a computer with a supported operating system."),
                        FinishTime = DateTime.Now,
                        IsKnownUpgradeIssue = true,
                        IsPossibleUpgradeIssue = true
                    }
                }
                : new ICustomerIssue[0];
        }
    }
}
