/*
 * Hosts the remote service manager contract on the admin plugin base with its service name and
 * binding configuration name, using the base constructor that takes no size-limits provider.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ServiceManager
{
    internal class RemoteServiceManagerServicePlugin : AdminServicePluginBase<IRemoteServiceManagerService>
    {
        public RemoteServiceManagerServicePlugin(IWcfHelper wcfHelper, IRemoteServiceManagerService service) :
            base(wcfHelper, service, "RemoteServiceManagerService", "RemoteServiceManagerServiceNetTcpBindingConfig")
        {
        }
    }
}
