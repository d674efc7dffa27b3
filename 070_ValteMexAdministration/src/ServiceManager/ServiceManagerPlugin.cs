/*
 * Hosts the service manager service as a secure WCF endpoint while the admin plugin runs. Start
 * opens the host through the WCF helper and keeps it in a field, so the endpoint exists only after
 * Start. Dispose releases the host and clears the field.
 */
using System;
using System.ServiceModel;
using ValteMex.Administration.Contract.ServiceManager;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.ServiceManager.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ServiceManager
{
    internal class ServiceManagerPlugin : AdminPluginBase
    {
        private readonly IServiceManagerService serviceManagerService;
        private ServiceHost wcfServiceHost;
        private readonly IWcfHelper wcfhelper;

        public ServiceManagerPlugin(IWcfHelper wcfHelper, IServiceManagerService serviceManagerService)
        {
            Require.NotNull(wcfHelper, "wcfHelper");
            Require.NotNull(serviceManagerService, "serviceManagerService");
            
            this.serviceManagerService = serviceManagerService;
            this.wcfhelper = wcfHelper;
        }

        public override void Start()
        {
            // The endpoint is named "ServiceManager" and is opened over net.tcp.
            this.wcfServiceHost = wcfhelper.OpenSecure(serviceManagerService, "ServiceManager", openNetTcp: true);
        }

        protected override void Dispose(bool disposing)
        {
            // The null check and the reset make a repeated Dispose, or a Dispose without Start, do
            // nothing.
            if (wcfServiceHost != null)
            {
                ((IDisposable)wcfServiceHost).Dispose();
                wcfServiceHost = null;
            }
        }
    }
}
