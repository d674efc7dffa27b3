/*
 * Hosts the product catalog provider service through AdminServicePluginBase under the name
 * "ProductCatalogProvider" with the named net.tcp binding configuration. The catalog file watcher
 * is registered when the plugin is constructed.
 */
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.ProductCatalog
{
    internal class ProductCatalogProviderServicePlugin : AdminServicePluginBase<IProductCatalogProviderService>
    {
        public ProductCatalogProviderServicePlugin(IWcfHelper wcfHelper, IProductCatalogProviderService productCatalogProviderService, IProductCatalogFileWatcher productCatalogFileWatcher) : base(wcfHelper, productCatalogProviderService, "ProductCatalogProvider", "ProductCatalogNetTcpBindingConfig")
        {
            productCatalogFileWatcher.RegisterProductCatalogFileWatcher();
        }
    }
}
