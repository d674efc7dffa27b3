/*
 * Admin plugin for IPreflightCheckService; it forwards the helper, the service and the names
 * "PreflightCheckService" and "PreflightChecksNetTcpBindingConfig" to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class PreflightCheckServicePlugin : AdminServicePluginBase<IPreflightCheckService>
    {
        public PreflightCheckServicePlugin(IWcfHelper wcfHelper, IPreflightCheckService service) : base(wcfHelper, service,
            "PreflightCheckService", "PreflightChecksNetTcpBindingConfig")
        {
        }
    }
}
