/*
 * Plugs the products provider service into the admin service plugin base under its service name,
 * using the default binding configuration name rather than a dedicated one.
 */
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Host;
using ValteMex.Administration.Utils.Helpers;

namespace ValteMex.Administration.AdminService
{
    internal class ProductsProviderServicePlugin : AdminServicePluginBase<IProductsProviderService>
    {
        public ProductsProviderServicePlugin(IWcfHelper wcfHelper, IProductsProviderService service)
            : base(wcfHelper, service, "ProductsProviderService", "DefaultNetTcpBindingConfig")
        {
        }
    }
}
