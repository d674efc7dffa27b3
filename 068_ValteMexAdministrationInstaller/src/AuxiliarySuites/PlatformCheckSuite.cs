/*
 * Reports a mismatch between the machine's CPU platform and the items in the install chain.
 * GetPlatformIssue reads the CPU platform once and scans the chain for items bound to a different
 * specific platform. It returns a single issue naming the current architecture and the
 * architecture to install on. It returns an empty array when nothing conflicts.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using ValteMex.ReleaseManagement.Model;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;
using ExecutionScenario = Valtemex.Administration.ActiveDiagnosticsManager.ExecutionScenario;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class PlatformCheckSuite : Valtemex.Administration.ActiveDiagnosticsManager.DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ISystemInfoCollector systemInfoCollector;

        public PlatformCheckSuite(
            ITranslator translator,
            ISystemInfoCollector systemInfoCollector)
        {
            // Both dependencies are checked here, so a missing service fails at construction.
            Contract.Utils.Require.NotNull(translator, nameof (translator));
            Contract.Utils.Require.NotNull(systemInfoCollector, nameof (systemInfoCollector));
            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
        }

        public override string DisplayName => translator.Translate("Supported System Architecture");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.All;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetPlatformIssue;
        }

        private ICustomerIssue[] GetPlatformIssue(InstallChainModel chain)
        {
            // Throws InvalidOperationException for a null chain, before the CPU is queried.
            Contract.Utils.Require.Constraint<InvalidOperationException>(() => chain != null,
                $"{nameof (InstallChainModel)} missing, please make sure {nameof (PlatformCheckSuite)} has been initialized");
            Platform currentPlatform = systemInfoCollector.GetCpu();
            // The suggested architecture is the opposite of the current one. An x86 machine gets
            // x64, and any other current value maps to x86.
            Platform expected = currentPlatform == Platform.x86 ? Platform.x64 : Platform.x86;
            // Items with Platform.Any run on either architecture and are skipped. One
            // mismatching item is enough to report the issue.
            if (chain.InstallChain.Any(item =>
                item.Platform != Platform.Any && item.Platform != currentPlatform))
            {
                // Example: on an x86 machine with one item marked x64, the description names
                // 32-bit and the resolution receives Platform.x64 as its format argument.
                string str = currentPlatform == Platform.x86 ? "32-bit" : "64-bit";
                return new ICustomerIssue[1]
                {
                    new CustomerIssue
                    {
                        Name = translator.Translate("Incompatible operating system architecture"),
                        Description = translator.Translate(
                            "ValteMex Platform does not support {0} operating systems. Review the Platform system requirements and install on a server that meets them.",
                            str),
                        Resolution = translator.Translate("Install on a system with {0} architecture.", expected),
                        FinishTime = DateTime.Now,
                        IsKnownUpgradeIssue = true,
                        IsPossibleUpgradeIssue = true
                    }
                };
            }

            // Reached for an empty chain, or for one whose items are all Any or all match the CPU.
            return new ICustomerIssue[0];
        }
    }
}
