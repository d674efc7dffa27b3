/*
 * Admin plugin for IInstallationRunnerService that forwards the helper, the service and the shared
 * "DefaultNetTcpBindingConfig" name to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class InstallationRunnerServicePlugin : AdminServicePluginBase<IInstallationRunnerService>
    {
        public InstallationRunnerServicePlugin(IWcfHelper wcfHelper, IInstallationRunnerService service) : base(wcfHelper, service, "InstallationRunnerService",
            "DefaultNetTcpBindingConfig")
        {
        }
    }
}
