/*
 * Defines the upgrade workflow's page list, filled once in the constructor and exposed read-only
 * through InstallerPages. The pages run from 30 to 131. The connect page and the product selection
 * page test GetPackagesFromInjectedMainAddressFailed in opposite ways, so each session gets
 * exactly one of them.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    using System.Collections.Generic;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Common.ObjectModel;

    public class UpgradeWorkflowPlugin : InstallationPlugin
    {
        private readonly List<InstallerPage> installerPages;

        public override IReadOnlyList<InstallerPage> InstallerPages => installerPages;

        public UpgradeWorkflowPlugin()
        {
            // Example: if getting packages from the injected main address failed, the session gets
            // the connect page at 40 and skips product selection at 50. Otherwise it is the other
            // way round. The complete page at 130 and the failed page at 131 split on LastError in
            // the same way.
            installerPages = new List<InstallerPage>
            {
                new InstallerPage(30, WorkflowPageNames.Recovery, "RESUME INSTALLATION", "Installer/templates/pages/recovery.html", session => session.IsRecoveryDataPresent, false),
                new InstallerPage(40, WorkflowPageNames.ConnectMainPageTitle, "Installer/templates/pages/connectmain.html", session => session.GetPackagesFromInjectedMainAddressFailed),
                new InstallerPage(50, WorkflowPageNames.SelectProductPageTitle, "Installer/templates/pages/selectproducts.html", session => !session.GetPackagesFromInjectedMainAddressFailed),
                new InstallerPage(55, WorkflowPageNames.FeaturesPageTitle, "Installer/templates/pages/feature.html", session => !session.Options.HideAdditionalFeatures),
                new InstallerPage(60, WorkflowPageNames.UpgradeReportPageTitle, "Installer/templates/pages/report.html", _ => true),
                new InstallerPage(70, WorkflowPageNames.EulaPageTitle, "Installer/templates/pages/eula.html", _ => true),
                new InstallerPage(120, WorkflowPageNames.InstallationPageTitle, "Installer/templates/pages/installation.html", _ => true),
                new InstallerPage(130, WorkflowPageNames.InstallationCompletePageTitle, "Installer/templates/pages/installationcomplete.html", s => s.LastError == null),
                new InstallerPage(131, WorkflowPageNames.InstallationFailedPageTitle, "Installer/templates/pages/installationfailed.html", s => s.LastError != null)
            };
        }
    }
}
