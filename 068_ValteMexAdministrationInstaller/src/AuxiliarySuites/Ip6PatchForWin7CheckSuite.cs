/*
 * Warns during installation when the host runs Windows 7 or Windows Server 2008 and a specific
 * Windows update is absent. The operating system comes from the system-info collector, and the
 * patch finder says whether the update is installed. Any other system, or an installed update,
 * gives no issue. Otherwise one issue is returned with translated description and download
 * pointers. It is marked as a possible upgrade issue, not a known one, so it informs rather than
 * asserts a failure.
 */
using System;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class Ip6PatchForWin7CheckSuite : DiagnosticSuiteBase
    {
        private readonly ITranslator translator;
        private readonly ISystemInfoCollector systemInfoCollector;
        private readonly IPatchFinder patchFinder;
        
        /// <summary>
        /// Also used as the issue name, so the suite title and the reported issue show the same
        /// translated text.
        /// </summary>
        public override string DisplayName => translator.Translate("Missing Windows Update KB2750841");

        public override bool IsMandatory => false;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        public Ip6PatchForWin7CheckSuite(
            ITranslator translator, 
            ISystemInfoCollector systemInfoCollector,
            IPatchFinder patchFinder)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(systemInfoCollector, nameof(systemInfoCollector));
            Require.NotNull(patchFinder, nameof(patchFinder));

            this.translator = translator;
            this.systemInfoCollector = systemInfoCollector;
            this.patchFinder = patchFinder;
        }

        protected override Func<Common.ObjectModel.InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return GetAppliedPatchIssues;
        }

        private ICustomerIssue[] GetAppliedPatchIssues(Common.ObjectModel.InstallChainModel chain)
        {
            var os = systemInfoCollector.GetOperatingSystem();
            // All(x != os) means the system is neither of the two listed versions. Because of the
            // short-circuit, the patch finder is queried only on those two. For example, any newer
            // Windows returns here without a patch lookup.
            if (new[] { ReleaseManagement.Model.OsVersions.WindowsServer2008, ReleaseManagement.Model.OsVersions.Windows7 }.All(x => x != os)
                || patchFinder.IsPatchInstalled("KB2750841"))
            { 
                return new ICustomerIssue[0];
            }

            // The resolution joins three separately translated lines with "\n", one heading and
            // one download pointer per operating system.
            return new ICustomerIssue[]
            {
                new CustomerIssue
                {
                    Name = DisplayName,
                    Description = translator.Translate("Windows Update KB2750841 was not found on the system. The update improves IPv6 connection performance and fixes several issues for Windows 7 and 2008 R2. For more details, see https://support.microsoft.com/en-us/kb/2750841"),
                    Resolution = translator.Translate("Download and install the update from one of the following locations:")
                                 + "\n" + translator.Translate("Windows 7: https://www.microsoft.com/en-us/download/details.aspx?id=35617")
                                 + "\n" + translator.Translate("Windows Server 2008 R2: https://www.microsoft.com/en-us/download/details.aspx?id=35693 for Windows Server 2008 R2."),
                    FinishTime = DateTime.Now,
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true
                }
            };
        }
    }
}
