/*
 * Lists installed product and bundle names over WCF. GetProducts reads the installed packages
 * cache and keeps entries whose type is a product or bundle. It converts each entry to a package
 * reference and returns that reference's name.
 */
using System;
using System.Linq;
using System.ServiceModel;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.AdminService.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;

namespace ValteMex.Administration.AdminService.WCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class ProductsProviderService : IProductsProviderService
    {
        private readonly IInstalledPackagesCache installedPackagesCache;
        private readonly ILogger logger;

        public ProductsProviderService(IInstalledPackagesCache installedPackagesCache, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installedPackagesCache, nameof(installedPackagesCache));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installedPackagesCache = installedPackagesCache;
            this.logger = loggerFactory(this.GetType());
        }

        public System.Collections.Generic.IEnumerable<string> GetProducts()
        {
            this.logger.Info("Calling GetProducts service method...");
            try
            {
                // ToArray forces the whole query to run inside the try, so a
                // FailedToGetProductCatalogException raised while enumerating is caught here and
                // not later during serialization.
                var calculatedProductList = this.installedPackagesCache.GetInstalledPackages()
                    .Where(x => x.Type.IsProductOrBundle())
                    .Select(item => item.ToPackageReference().Name).ToArray();
                return calculatedProductList;
            }
            catch (FailedToGetProductCatalogException ex)
            {
                this.logger.Warn($"GetProducts service method failed.", ex);
                // The catalog exception is wrapped in a typed FaultException so WCF clients
                // receive it as a typed fault. Any other exception type propagates without
                // wrapping.
                throw new FaultException<FailedToGetProductCatalogException>(ex);
            }
        }
    }
}
