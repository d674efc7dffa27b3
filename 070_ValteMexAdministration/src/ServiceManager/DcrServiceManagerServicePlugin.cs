/*
 * Hosts the DCR service manager contract on the admin plugin base, passing its service name, its
 * binding configuration name and custom message size limits.
 */
using ValteMex.Administration.Common.Data.Size;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ServiceManager
{
    internal class DcrServiceManagerServicePlugin : AdminServicePluginBase<IDcrServiceManagerService>
    {
        private class DcrSizeLimitsProvider : IDcrSizeLimitsProvider
        {
            /// <summary>
            /// Both limits use the same Size.Megabyte unit, so the received-message ceiling sits 26
            /// units above the buffer size.
            /// </summary>
            public int MaxReceivedMessageSize => 1050 * Size.Megabyte;
            public int MaxBufferSize => 1024 * Size.Megabyte;
        }

        public DcrServiceManagerServicePlugin(IWcfHelper wcfHelper, IDcrServiceManagerService service) :
            base(wcfHelper, service, "DcrServiceManagerService", "DcrServiceManagerServiceNetTcpBindingConfig",
                 new DcrSizeLimitsProvider())
        {
        }
    }
}
