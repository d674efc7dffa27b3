/*
 * A mandatory diagnostic suite for the update scenario that blocks the upgrade when the
 * administration service on this host is older than the version in the install chain. The check
 * runs only when the chain contains the product it looks for, the session's role is the main
 * poller and the host is an administration service. If the host's AppVersion is lower than the
 * chain item's ProductVersion, the result is one error issue. That issue carries translated texts
 * and a download link that FormSwaDownloadUrl builds from the chain's version. In every other case
 * the result is an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valtemex.Administration.ActiveDiagnosticsManager;
using Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Installer.Session;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.ActiveDiagnostics.Contract.Results;
using CustomerIssue = Valtemex.Administration.ActiveDiagnosticsManager.AuxiliarySuites.CustomerIssue;

namespace ValteMex.Administration.Installer.AuxiliarySuites
{
    public class AdministrationUpdateCheckSuite: DiagnosticSuiteBase
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly IInstallationSession installationSession;
        private readonly ITranslator translator;

        /// <summary>
        /// The base of the download link; FormSwaDownloadUrl appends two version segments and the
        /// file name to it.
        /// </summary>
        private const string ValteMexSwaDownloadUrl = "https://downloads.example/CatalogResources/SWA";    
        /// <summary>
        /// Passed through the translator for both DisplayName and the issue Name.
        /// </summary>
        private const string SuiteName = "ValteMex Administration pending updates";
        private const string Description = "Old version of ValteMex Administration service detected";
        private const string Resolution = "In order to proceed with upgrade, please update Administration Service manually or use standalone ValteMex Installer to perform the upgrade";

        public AdministrationUpdateCheckSuite(IHostConfiguration hostConfiguration, IInstallationSession installationSession, 
            ITranslator translator)
        {
            Require.NotNull(hostConfiguration, "hostConfiguration");
            Require.NotNull(installationSession, "installationSession");
            Require.NotNull(translator, "translator");

            this.hostConfiguration = hostConfiguration;
            this.installationSession = installationSession;
            this.translator = translator;
        }

        /// <summary>
        /// Mandatory, and the issue it returns has IsError set, so this check can block the
        /// upgrade.
        /// </summary>
        public override bool IsMandatory => true;

        public override string DisplayName => translator.Translate(SuiteName);

        public override ExecutionScenario ExecutionScenario => ExecutionScenario.Update;

        protected override Func<InstallChainModel, ICustomerIssue[]> GetAction()
        {
            return CheckForSwaInChain;
        }

        /// <summary>
        /// Only the first chain item with the matching ProductId counts. ShouldRunCheck is
        /// evaluated only once such an item exists, because &amp;&amp; stops at the null check.
        /// </summary>
        private ICustomerIssue[] CheckForSwaInChain(InstallChainModel chain)
        {
            var swa = chain.InstallChain.FirstOrDefault(item => item.ProductId.Equals("SWA"));

            if(swa != null && ShouldRunCheck())
            {
                // An equal or newer host version yields no issue. Only a strictly lower AppVersion
                // goes on to the blocking issue.
                if (!(hostConfiguration.AppVersion < swa.ProductVersion))
                return new ICustomerIssue[0];

                return new[] { CreateBlockingIssue(FormSwaDownloadUrl(swa.ProductVersion)) };
            }
            
            return new ICustomerIssue[0];
        }
      
        /// <summary>
        /// FinishTime is stored in UTC. The translated link label is the dictionary key and the URL
        /// is its value.
        /// </summary>
        private CustomerIssue CreateBlockingIssue(string swaUrl)
        {
            return new CustomerIssue
            {
                Name = DisplayName,
                Description = translator.Translate(Description),
                Resolution = translator.Translate(Resolution),
                FinishTime = DateTime.Now.ToUniversalTime(),
                IsKnownUpgradeIssue = true,
                IsError = true,
                AdditionalLinks = new Dictionary<string, string> 
                { 
                    { translator.Translate("Download latest version of ValteMex administration service."), swaUrl } 
                }
            };
        }

        /// <summary>
        /// The first path segment drops Build when it is zero, and the second is the full
        /// Version.ToString(). For example, 2020.2.1.500 gives
        /// base/2020.2.1/2020.2.1.500/AdministrationService.msi. For 2020.2.0.500 it gives
        /// base/2020.2/2020.2.0.500/AdministrationService.msi.
        /// </summary>
        private string FormSwaDownloadUrl(Version version)
        {
            string productVersion = version.Build != 0 ? string.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build) : string.Format("{0}.{1}", version.Major, version.Minor);
            return string.Format("{0}/{1}/{2}/AdministrationService.msi", ValteMexSwaDownloadUrl, productVersion, version);
        }

        /// <summary>
        /// Both conditions must hold: the installation role is MainPoller and the host
        /// configuration says it is an administration service.
        /// </summary>
        private bool ShouldRunCheck()
        {
            return installationSession.InstallationRole.ServerType == OrionServerType.MainPoller && hostConfiguration.IsAdministrationService;
        }
    }
}
