/*
 * Defines the pages of the centralized upgrade workflow for one session type. Each page gets an
 * order number, a title, button text or a page path, a stage name, and a predicate on the session
 * that decides whether it is shown. The list is built once in the constructor and exposed
 * read-only.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.AdminService.Session;
using ValteMex.Administration.Contract.Installer.Session;
using System.Collections.Generic;

namespace ValteMex.Administration.Installer.Workflows
{
    public class CentralizedWorkflowPlugin : InstallationPlugin
    {
        private readonly List<InstallerPage> installerPages;

        public override IReadOnlyList<InstallerPage> InstallerPages => installerPages;

        public CentralizedWorkflowPlugin(InstallationSessionType sessionType)
        {
            // Numbers rise from 1 to 100. The lambdas capture sessionType, so Upgrade sessions
            // show pages 20, 70 and 100, while every other type shows page 15 instead. Page 4 is
            // hidden when Options.HideAdditionalFeatures is set.
            installerPages = new List<InstallerPage> 
            { 
                new InstallerPage(1, WorkflowPageNames.WelcomePageTitle, string.Empty, InstallationSessionStage.None.ToString(), _ => true, true),
                new InstallerPage(4, WorkflowPageNames.FeaturesPageTitle, "Check readiness", "CentralizedUpgrade/features/featurePage/featurePage.html", session => !session.Options.HideAdditionalFeatures, false),
                new InstallerPage(5, WorkflowPageNames.ConnectionCheckPageTitle, string.Empty, InstallationSessionStage.ConnectionCheck.ToString(), _ => true, true),
                new InstallerPage(10, WorkflowPageNames.UpgradeReportPageTitle, GetNextButtonTitleForUpgradeReportPage(sessionType), InstallationSessionStage.PreflightCheck.ToString(), _ => true, true),
                new InstallerPage(15, WorkflowPageNames.InstallationCompletePageTitle, "CentralizedUpgrade/features/application/upgradeTool.html", _ => sessionType != InstallationSessionType.Upgrade),
                new InstallerPage(20, WorkflowPageNames.EulaPageTitle, "Start upgrade", InstallationSessionStage.Eula.ToString(), _ => sessionType == InstallationSessionType.Upgrade, true),
                new InstallerPage(70, WorkflowPageNames.DownloadAndInstallPageTitle, string.Empty, InstallationSessionStage.DownloadAndInstall.ToString(), _ => sessionType == InstallationSessionType.Upgrade, true),
                new InstallerPage(100, WorkflowPageNames.InstallationCompletePageTitle, InstallationSessionStage.Finished.ToString(), _ => sessionType == InstallationSessionType.Upgrade)
            };
        }

        /// <summary>
        /// Plan gives "DONE" and PreStage gives "START DOWNLOADING FILES". Every other type,
        /// Upgrade included, gets an empty string.
        /// </summary>
        private static string GetNextButtonTitleForUpgradeReportPage(InstallationSessionType sessionType)
        {
            switch (sessionType)
            {
                case InstallationSessionType.Plan:
                    return "DONE";
                case InstallationSessionType.PreStage:
                    return "START DOWNLOADING FILES";
                default:
                    return string.Empty;
            }
        }
    }
}
