/*
 * Defines the auto-update workflow as two installer pages in order: the auto-update page numbered
 * 1, then the initializing page numbered 2. The predicate on each page returns true for any input.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Workflows
{
    public class AutoUpdateWorkflowPlugin : InstallationPlugin
    {
        public override IReadOnlyList<InstallerPage> InstallerPages { get; } = new List<InstallerPage>
        {
            new InstallerPage(
                1,
                WorkflowPageNames.AutoUpdatePageTitle,
                @"Installer/templates/pages/autoupdate.html",
                _ => true),

            new InstallerPage(
                2,
                WorkflowPageNames.InstallationPageTitle,
                @"Installer/templates/initializing.html",
                _ => true),
        };
    }
}
