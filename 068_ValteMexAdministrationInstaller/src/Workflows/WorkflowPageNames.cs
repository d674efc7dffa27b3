/*
 * Holds the display titles that the workflow plugins pass as page names. They are static readonly
 * strings, not constants, and are visible only within this assembly. Several titles are not
 * referenced by the plugins in this document.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    internal static class WorkflowPageNames
    {
        internal static readonly string AutoUpdatePageTitle       = "Auto Update";
        internal static readonly string EulaPageTitle             = "EULA";
        internal static readonly string WelcomePageTitle          = "Welcome";
        /// <summary>
        /// Same text as FreshInstallSelectPageTitle, so code comparing titles cannot tell the
        /// upgrade and fresh-install product pages apart.
        /// </summary>
        internal static readonly string SelectProductPageTitle    = "Select Products";
        internal static readonly string InstallReportPageTitle    = "Install Report";
        internal static readonly string UpgradeReportPageTitle    = "System Check";
        internal static readonly string InstallBlockPageTitle     = "Install Block";
        internal static readonly string ConfirmInstallationPageTitle = "Confirm Installation";
        internal static readonly string InstallationPageTitle    = "Installation";
        internal static readonly string InstallationCompletePageTitle = "Installation Complete";
        internal static readonly string InstallationFailedPageTitle      = "Installation Failed";
        internal static readonly string FreshInstallSelectPageTitle      = "Select Products";
        internal static readonly string FreshInstallMethodPageTitle      = "Install Method";

        internal static readonly string ConnectMainPageTitle     = "Select Server";
        internal static readonly string ServerRolePageTitle      = "Server Role";

        internal static readonly string ConnectionCheckPageTitle  = "Connecting to Scalability Engines";
        internal static readonly string DownloadAndInstallPageTitle  = "Install / Update";
        /// <summary>
        /// The plugins pass this together with a separate upper-case heading for the recovery page,
        /// so the two texts differ.
        /// </summary>
        internal static readonly string Recovery = "Resume Cancelled Installation";
        internal static readonly string FeaturesPageTitle   = "Add-ons";
    }
}
