/*
 * Express fresh-install workflow that uses the base page list unchanged.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    public class FreshInstallExpressWorkflowPlugin : FreshInstallBaseWorkflowPlugin
    {
        public FreshInstallExpressWorkflowPlugin()
        {
        }
    }
}
