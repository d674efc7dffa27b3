/*
 * Declares an advanced fresh-install workflow that inherits everything from its base plugin
 * unchanged.
 */
namespace ValteMex.Administration.Installer.Workflows
{
    public class FreshInstallAdvancedWorkflowPlugin : FreshInstallBaseWorkflowPlugin
    {
    }
}
