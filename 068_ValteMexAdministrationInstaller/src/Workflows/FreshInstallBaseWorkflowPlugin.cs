/*
 * Holds the page list shared by the fresh-install workflows. The constructor fills it once, and
 * InstallerPages exposes it read-only. Each page is paired with a predicate on the session. The
 * list is ordered by the first numeric argument, rising from 30 to 500. The field is protected and
 * mutable, so a derived plugin can change the list after the base constructor has run.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    using System.Collections.Generic;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Common.ObjectModel;

    public abstract class FreshInstallBaseWorkflowPlugin : InstallationPlugin
    {
        protected readonly List<InstallerPage> installerPages;

        public override IReadOnlyList<InstallerPage> InstallerPages => installerPages;

        protected FreshInstallBaseWorkflowPlugin()
        {
            // The complete and failed pages test LastError in opposite ways, so for any session
            // exactly one of them yields true. For example, when LastError is null, only the
            // complete page's predicate is true. The features page is dropped when
            // HideAdditionalFeatures is set, and the recovery page depends on
            // IsRecoveryDataPresent. The other five pages always yield true.
            installerPages = new List<InstallerPage> {
                new InstallerPage(30, WorkflowPageNames.Recovery, "RESUME INSTALLATION", "Installer/templates/pages/recovery.html", session => session.IsRecoveryDataPresent, false),
                new InstallerPage (50, WorkflowPageNames.WelcomePageTitle, "Installer/templates/pages/welcome.html", _ => true),
                new InstallerPage(100, WorkflowPageNames.FreshInstallSelectPageTitle, "Installer/templates/pages/freshselectproducts.html", _ => true),
                new InstallerPage(150, WorkflowPageNames.FeaturesPageTitle, "Installer/templates/pages/feature.html", session => !session.Options.HideAdditionalFeatures),
                new InstallerPage (240, WorkflowPageNames.InstallReportPageTitle, "Installer/templates/pages/report.html", _ => true),
                new InstallerPage (250, WorkflowPageNames.EulaPageTitle, "Installer/templates/pages/eula.html", _ => true),
                new InstallerPage (300, WorkflowPageNames.InstallationPageTitle, "Installer/templates/pages/installation.html", _ => true),
                new InstallerPage (400, WorkflowPageNames.InstallationCompletePageTitle, "Installer/templates/pages/installationcomplete.html", s => s.LastError == null),
                new InstallerPage (500, WorkflowPageNames.InstallationFailedPageTitle, "Installer/templates/pages/installationfailed.html", s => s.LastError != null)
            };
        }
    }
}
