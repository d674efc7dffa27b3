/*
 * WpmUpgradeCheck reads BuildNumber under the SEUM subkey of the 64-bit registry path through
 * IRegistryProvider. When that value cannot be read, nothing counts as installed and no issue is
 * raised. Otherwise the string is parsed and compared, and CreateWpmWarning builds a single issue
 * from the two text constants, each passed through the translator when the issue is created.
 */
#region

using System;

using ValteMex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

using Microsoft.Win32;

#endregion

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    // This class checks current version of WPM and if it is lower than the last required version (2022.3),
    // displays warning about possible WPM Remote Player restart during .NET upgrade.
    //
    public class WpmCheckSuite : DiagnosticSuiteBase
    {
        /// <summary>
        /// The English text is kept untranslated and is run through Translate only when the warning
        /// is built.
        /// </summary>
        private const string Description = "Your remote WPM Player locations may be restarted during the WPM Playback Player automatic upgrade due to an upgrade of .NET Framework to version 4.8. That may affect your environment.";

        private const string Resolution = "If you do not want the automatic upgrade to restart your remote WPM Player locations please stop this installation and perform the upgrade of .NET Framework on those locations manually.";

        private readonly ITranslator translator;
        private readonly IRegistryProvider registryProvider;

        public WpmCheckSuite(ITranslator translator, IRegistryProvider registryProvider)
        {
            Require.NotNull(translator, nameof(translator));
            Require.NotNull(registryProvider, nameof(registryProvider));

            this.translator = translator;
            this.registryProvider = registryProvider;
        }

        public override string DisplayName => this.translator.Translate("WPM upgrades remote players");

        public override bool IsMandatory => true;

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Install;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return this.WpmUpgradeCheck;
        }

        private ICustomerIssue[] WpmUpgradeCheck(InstallChainModel installChain)
        {
            string wpmCurrentVersionString;
            // The boolean result alone decides whether WPM counts as installed; the out value is
            // used only when it is true.
            bool wpmIsInstalled = this.registryProvider.TryGetValueAsString(RegistryKeys.SubKey(RegistryKeys.OrionReg64Path, @"SEUM"), "BuildNumber", out wpmCurrentVersionString);

            if (wpmIsInstalled)
            {
                // Example: "2022.2.1" is below 2022.3 and triggers the warning, while "2022.3" is
                // equal and does not. "2022.3.0" also does not, because its build 0 ranks above
                // the undefined build of new Version(2022, 3).
                Version wpmCurrentVersion = Version.Parse(wpmCurrentVersionString);
                Version firstWpmVersionWithNewFramework = new Version(2022, 3);

                if (wpmCurrentVersion < firstWpmVersionWithNewFramework)
                {
                    return CreateWpmWarning();
                }
            }

            // Array.Empty returns a shared cached empty array rather than a new one each call.
            return Array.Empty<ICustomerIssue>();
        }

        private ICustomerIssue[] CreateWpmWarning()
        {
            // Unlike the EOC and VMAN issues, this one sets IsPossibleUpgradeIssue, leaves IsError
            // unset, and uses a single knowledge-base link.
            ICustomerIssue[] issue =
            {
                new CustomerIssue
                {
                    Name = this.DisplayName,
                    Description = this.translator.Translate(WpmCheckSuite.Description),
                    Resolution = this.translator.Translate(WpmCheckSuite.Resolution),
                    IsKnownUpgradeIssue = false,
                    IsPossibleUpgradeIssue = true,
                    FinishTime = DateTime.Now,
                    KnowledgeBaseLink = "https://www.vendor.example/documentation/kbloader.aspx?kb=SF24667"
                }
            };

            return issue;
        }
    }
}
