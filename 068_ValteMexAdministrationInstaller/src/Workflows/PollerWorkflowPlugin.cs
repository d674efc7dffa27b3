/*
 * Defines the page list for the poller workflow, where the main poller host name provider decides
 * whether the welcome page shows. The provider is captured in the welcome predicate, so it is
 * queried each time that predicate runs, not when the list is built.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    using System.Collections.Generic;
    using ValteMex.Administration.Contract.Installer;
    using ValteMex.Administration.Contract.Installer.Session;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.Common.ObjectModel;
    using Castle.Core.Internal;

    public class PollerWorkflowPlugin : InstallationPlugin
    {
        private readonly List<InstallerPage> installerPages;

        public override IReadOnlyList<InstallerPage> InstallerPages => installerPages;

        public PollerWorkflowPlugin(IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            // The provider is checked here because the welcome predicate calls it later.
            Require.NotNull(mainPollerHostNameProvider,nameof(mainPollerHostNameProvider));

            // Compared with the fresh-install list, this one adds a connect page at 70 and a
            // server role page at 100, and it has no features page. The report page sits at 200
            // rather than 240.
            installerPages = new List<InstallerPage>{
                new InstallerPage(30, WorkflowPageNames.Recovery, "RESUME INSTALLATION", "Installer/templates/pages/recovery.html", session => session.IsRecoveryDataPresent, false),
                new InstallerPage(50, WorkflowPageNames.WelcomePageTitle, "Installer/templates/pages/welcome.html", session => IsWelcomePageVisible(session,mainPollerHostNameProvider)),
                new InstallerPage(70, WorkflowPageNames.ConnectMainPageTitle, "Installer/templates/pages/connectmain.html", _ => true),
                new InstallerPage(100, WorkflowPageNames.ServerRolePageTitle, "Installer/templates/pages/serverrole.html", _ => true),
                new InstallerPage (200, WorkflowPageNames.InstallReportPageTitle, "Installer/templates/pages/report.html", _ => true),
                new InstallerPage (250, WorkflowPageNames.EulaPageTitle, "Installer/templates/pages/eula.html", _ => true),
                new InstallerPage (300, WorkflowPageNames.InstallationPageTitle, "Installer/templates/pages/installation.html", _ => true),
                new InstallerPage (400, WorkflowPageNames.InstallationCompletePageTitle, "Installer/templates/pages/installationcomplete.html", s => s.LastError == null),
                new InstallerPage (500, WorkflowPageNames.InstallationFailedPageTitle, "Installer/templates/pages/installationfailed.html", s => s.LastError != null)
            };
        }

        private bool IsWelcomePageVisible(IInstallationSession session, IMainPollerHostNameProvider mainPollerHostNameProvider)
        {
            // A host name already set in the session options hides the page, and the provider is
            // not queried at all.
            if (!string.IsNullOrEmpty(session.Options.MainPollerHostname))
            {
                return false;
            }

            // Example: with no option host name, the page shows if the provider's host name is
            // null or empty. If the provider does have a host name, the page shows only when
            // fetching packages from the injected address has not failed and the host name was
            // provided manually. When that failure flag is set, IsHostnameManuallyProvided is
            // skipped.
            return (!session.GetPackagesFromInjectedMainAddressFailed && mainPollerHostNameProvider.IsHostnameManuallyProvided())
                   || mainPollerHostNameProvider.GetMainPollerHostName().IsNullOrEmpty();
        }
    }
}
