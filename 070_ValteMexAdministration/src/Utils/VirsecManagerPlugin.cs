/*
 * On start, stops Virsec through its CLI wrapper and disables its Windows service when the FIPS
 * restriction is on and the product catalog lists a Virsec installer. The catalog check comes
 * first and returns early when no installer named Virsec appears, so no service controller is
 * created in that case. With FIPS off, the controller is created and disposed without any action.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Host;
using ValteMex.Administration.WindowsServices;
using ValteMex.Common.Utility;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Utils
{
    internal class VirsecManagerPlugin : AdminPluginBase
    {
        private readonly ILogger log;
        private readonly IWindowsServiceController windowsServiceController;
        private readonly IServiceControllerFactory serviceControllerFactory;
        private readonly IProductCatalogProvider productCatalogProvider;
        private readonly IVirsecCliWrapper virsecCliWrapper;
        /// <summary>
        /// Passed to Disable as the wait limit for the service change.
        /// </summary>
        private readonly TimeSpan timeout = TimeSpan.FromSeconds(20);

        public VirsecManagerPlugin(Func<Type, ILogger> loggerFactory,
            IWindowsServiceController windowsServiceController, IServiceControllerFactory serviceControllerFactory,
            IProductCatalogProvider productCatalogProvider, IVirsecCliWrapper virsecCliWrapper)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(serviceControllerFactory, nameof(serviceControllerFactory));
            Require.NotNull(windowsServiceController, nameof(windowsServiceController));
            Require.NotNull(productCatalogProvider, nameof(productCatalogProvider));
            Require.NotNull(virsecCliWrapper, nameof(virsecCliWrapper));

            this.log = loggerFactory(this.GetType());
            this.windowsServiceController = windowsServiceController;
            this.serviceControllerFactory = serviceControllerFactory;
            this.productCatalogProvider = productCatalogProvider;
            this.virsecCliWrapper = virsecCliWrapper;
        }

        public override void Start()
        {
            // Checks the product catalog model, not the machine. Any product whose installers
            // include one named Virsec, compared with EqualsIgnoreCase, counts.
            var virsecProduct = this.productCatalogProvider.GetProductCatalogModel().Catalog
                .Any(p => p.Installers.Any(i => i.Name.EqualsIgnoreCase("Virsec")));

            if (!virsecProduct)
            {
                this.log.Info("Virsec is not installed");
                return;
            }

            // The controller is used only inside this block and is disposed when the block ends.
            using (IServiceController vspService = this.serviceControllerFactory.Create(ServiceNames.VspServiceName))
            {
                if (FIPSHelper.FIPSRestrictionEnabled)
                {
                    this.log.Info("FIPS is enabled, stopping Virsec if it is running, and setting Virsec services to not start automatically after start.");
                    // Stop runs before Disable. Nothing here catches errors, so a failure in
                    // either call propagates out of Start.
                    this.virsecCliWrapper.Stop();
                    this.windowsServiceController.Disable(vspService, this.timeout);
                }
            }
        }

        /// <summary>
        /// Nothing to release here, because the service controller is disposed inside Start.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
    }
}
