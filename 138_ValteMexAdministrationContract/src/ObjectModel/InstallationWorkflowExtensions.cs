/*
 * Classifies installation workflows: AdvancedInstall, ExpressInstall and Poller count as fresh
 * installations and every other value does not, while IsAdvancedInstall matches AdvancedInstall
 * alone.
 */
namespace ValteMex.Administration.Contract.ObjectModel
{
    public static class InstallationWorkflowExtensions
    {

        public static bool IsFreshInstallation(this InstallationWorkflow workflow)
        {
            return workflow == InstallationWorkflow.AdvancedInstall || 
                   workflow == InstallationWorkflow.ExpressInstall || 
                   workflow == InstallationWorkflow.Poller;
        }

        public static bool IsAdvancedInstall(this InstallationWorkflow workflow)
        {
            return workflow == InstallationWorkflow.AdvancedInstall;
        }
    }
}
