/*
 * Optional update-time diagnostic that returns one possible-upgrade issue when the current setup
 * reports a pending reboot, and an empty array otherwise. The base class gets
 * GetPendingRebootIssues through GetAction and passes it the install chain, which this check does
 * not read.
 */
using System;

using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class PendingWindowsUpdatesCheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ICurrentSetupInfo currentSetupInfo;

        public override string DisplayName => translator.Translate("Pending Windows updates check");

        /// <summary>
        /// Unlike the flow database check, this suite is not mandatory.
        /// </summary>
        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        public PendingWindowsUpdatesCheckSuite(ITranslator translator, ICurrentSetupInfo currentSetupInfo)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));

            this.translator = translator;
            this.currentSetupInfo = currentSetupInfo;
        }

        protected override Func<InstallChainModel, ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[]> GetAction()
        {
            return this.GetPendingRebootIssues;
        }

        /// <summary>
        /// The result depends only on currentSetupInfo.IsPendingReboot, so the same state always
        /// yields the same answer whatever chain is passed.
        /// </summary>
        private ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[] GetPendingRebootIssues(InstallChainModel chain)
        {
            if (!currentSetupInfo.IsPendingReboot)
            {
                // An empty array, not null, means there is no issue.
                return new ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[0];
            }

            return new ValteMex.Orion.ActiveDiagnostics.Contract.Results.ICustomerIssue[]
                        {
                            new CustomerIssue
                                {
                                    // Reusing DisplayName makes the issue title match the suite
                                    // title.
                                    Name = DisplayName,
                                    Description = translator.Translate("Pending Windows Updates could affect the Orion installation process."),
                                    Resolution = translator.Translate("Complete the Windows updates, reboot the server, and continue with the Orion installation."),
                                    FinishTime = DateTime.Now,
                                    IsKnownUpgradeIssue = false,
                                    IsPossibleUpgradeIssue = true
                                }
                        };
        }
    }
}
