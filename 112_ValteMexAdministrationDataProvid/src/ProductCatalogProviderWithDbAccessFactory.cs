/*
 * Hands out IProductCatalogProviderWithDbAccess instances through an injected delegate, so whether
 * each Create call returns a new or a shared instance depends entirely on that delegate.
 */
using System;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogProviderWithDbAccessFactory : IProductCatalogProviderWithDbAccessFactory
    {
        private Func<IProductCatalogProviderWithDbAccess> CatalogProviderWithDbAccessFactory { get; }

        public ProductCatalogProviderWithDbAccessFactory(Func<IProductCatalogProviderWithDbAccess> catalogProviderWithDbAccessFactory)
        {
            CatalogProviderWithDbAccessFactory = catalogProviderWithDbAccessFactory;
        }

        public IProductCatalogProviderWithDbAccess Create()
        {
            // Each call invokes the delegate afresh; nothing is cached here.
            return CatalogProviderWithDbAccessFactory();
        }
    }
}
