/*
 * Hosts the installed-products provider service as an admin service plugin, giving the base class
 * the WCF helper, the service, its name and its binding configuration name, and starts the product
 * catalog file watcher.
 */
using JetBrains.Annotations;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.InstalledProducts
{
    [UsedImplicitly]
    internal class InstalledProductsProviderServicePlugin : AdminServicePluginBase<IInstalledProductsProviderService>
    {
        public InstalledProductsProviderServicePlugin(IWcfHelper wcfHelper, IInstalledProductsProviderService service, IProductCatalogFileWatcher productCatalogFileWatcher)
            : base(wcfHelper, service, "InstalledProductsProvider", "InstalledProductsNetTcpBindingConfig")
        {
            // The base constructor has already run when this line executes, so the watcher is
            // registered once per plugin instance.
            productCatalogFileWatcher.RegisterProductCatalogFileWatcher();
        }
    }
}
