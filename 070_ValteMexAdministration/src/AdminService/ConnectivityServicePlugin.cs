/*
 * Admin plugin for IConnectivityService that only passes the helper, the service and its two fixed
 * name strings to AdminServicePluginBase.
 */
using ValteMex.Administration.Common.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class ConnectivityServicePlugin : AdminServicePluginBase<IConnectivityService>
    {
        public ConnectivityServicePlugin(IWcfHelper wcfHelper, IConnectivityService service) : base(wcfHelper, service, "ConnectivityService",
            "ConnectivityServiceNetTcpBindingConfig")
        {

        }
    }
}
