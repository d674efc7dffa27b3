/*
 * Serves two GET endpoints for the upgrade screen: whether the host has internet access, and an
 * upgrade path model. The model is built from the configurator's upgrade options and selected
 * products. It holds the installed products, the update versions the user selected, and the
 * deployment steps filtered to products, updates and bundles. Both endpoints run through
 * HandleExecution, and the upgrade path method also catches its own errors and answers 500 with
 * the selected products.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.Installer.ErrorHandler;
using ValteMex.Administration.Installer.Models;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Installer.WebApi
{
    [RoutePrefix("api/updateEngine")]
    public class UpdateEngineController : BaseApiController
    {
        private readonly IInstallationConfigurator installationConfigurator;
        private readonly IHostConfiguration hostConfiguration;
        private readonly IProductModelProvider productModelProvider;
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly ILogger logger;

        /// <summary>
        /// loggerFactory is a delegate that takes the controller's runtime type, and it is called
        /// once here to create the logger.
        /// </summary>
        public UpdateEngineController(IInstallationConfigurator installationConfigurator, Func<Type, ILogger> loggerFactory, IHostConfiguration hostConfiguration, IProductModelProvider productModelProvider, IHttpResponseAdapter httpResponseAdapter, IDisplayVersionFormatter displayVersionFormatter)
            : base(httpResponseAdapter)
        {
            Require.NotNull(installationConfigurator, "installManager");
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(productModelProvider, nameof(productModelProvider));
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));

            this.installationConfigurator = installationConfigurator;
            this.hostConfiguration = hostConfiguration;
            this.productModelProvider = productModelProvider;
            this.displayVersionFormatter = displayVersionFormatter;
            logger = loggerFactory(GetType());
        }

        [HttpGet, Route("internetConnectionStatus")]
        public HttpResponseMessage GetInternetConnectionStatus()
        {
            return HandleExecution(GetInternetConnectionStatusInternal);
        }

        [HttpGet, Route("upgradePathModel")]
        public HttpResponseMessage GetUpgradePathModel()
        {
            return HandleExecution(GetUpgradePathModelInternal);
        }

        /// <summary>
        /// Skips options that have no applicable updates and maps each remaining option to the
        /// update whose version the user selected. It then drops options with no match and sorts by
        /// name. Example: if options A and B both have updates but the selections cover only A, the
        /// result holds just A's chosen update.
        /// </summary>
        private ReadOnlyCollection<MinimalProduct> GetDesiredProducts(IReadOnlyList<ProductWithUpdatesModel> upgradeOptions, IReadOnlyCollection<SelectedProduct> selectedProducts)
        {
            return upgradeOptions
                    .Where(option => option.ApplicableUpdates.Any())
                    .Select(option => DesiredProduct(selectedProducts, option))
                    .Where(x => x != null)
                    .OrderBy(p => p.Name)
                    .AsReadOnly()
                ;
        }

        private MinimalProduct DesiredProduct(IReadOnlyCollection<SelectedProduct> selectedProducts, ProductWithUpdatesModel option)
        {
            // The inner lookup matches a selection by product id ignoring case, so a selection for
            // "abc" pairs with an update whose id is "ABC". The first candidate whose version
            // equals that selection's version wins. The lookup repeats for each candidate, so the
            // cost is candidates times selections.
            IUpdateCandidate applicableUpdate = option.ApplicableUpdates
                .FirstOrDefault(x => x.Version == selectedProducts.FirstOrDefault(y => y.ProductId.Equals(x.Id, StringComparison.OrdinalIgnoreCase))?.Version);

            // If nothing matches the selected version, the product is left out of the desired list
            // rather than falling back to some other update.
            if (applicableUpdate == null)
            {
                return null;
            }

            // The product model is fetched only to derive the display version; the id, name and
            // version come from the update candidate.
            ProductModel pm = productModelProvider.GetProductModel(applicableUpdate.Id, applicableUpdate.Version);

            return new MinimalProduct
                {
                    Id = applicableUpdate.Id, Name = applicableUpdate.Name, Version = applicableUpdate.Version,
                    DisplayVersion = displayVersionFormatter.GetDisplayVersion(pm)
                }
                ;
        }

        /// <summary>
        /// Lists the installed product of every upgrade option, including options with no
        /// applicable updates, sorted by name.
        /// </summary>
        private ReadOnlyCollection<MinimalProduct> GetInstalledProducts(IReadOnlyList<ProductWithUpdatesModel> upgradeOptions)
        {
            return upgradeOptions
                .Select(o => new MinimalProduct
                    {
                        Id = o.InstalledProduct.Id, Name = o.InstalledProduct.Name, Version = o.InstalledProduct.Version,
                        DisplayVersion = displayVersionFormatter.GetDisplayVersion(o.InstalledProduct)
                    }
                )
                .OrderBy(p => p.Name)
                .AsReadOnly()
                ;
        }

        /// <summary>
        /// Returns the host's HasInternetConnection flag as the body of a 200 response.
        /// </summary>
        private HttpResponseMessage GetInternetConnectionStatusInternal()
        {
            bool online = hostConfiguration.HasInternetConnection;
            return Request.CreateResponse(HttpStatusCode.OK, online);
        }

        private HttpResponseMessage GetUpgradePathModelInternal()
        {
            // Selected products are read before the try so that the catch block can report them.
            // If this read throws, the exception goes to HandleExecution instead.
            IReadOnlyCollection<SelectedProduct> selectedProducts = installationConfigurator.SelectedProducts;
            try
            {
                UpgradePathModel model = new UpgradePathModel();
                IReadOnlyList<ProductWithUpdatesModel> upgradeOptions = installationConfigurator.GetCurrentSetupUpgradeOptions();

                model.InstalledProducts = GetInstalledProducts(upgradeOptions);
                model.DesiredProducts = GetDesiredProducts(upgradeOptions, selectedProducts);

                // Filters the deployment steps through OnlyProductsOrProductUpdatesOrBundles and
                // copies the result into a list before it is assigned.
                IReadOnlyList<InstallChainItem> upgradePath = installationConfigurator
                    .GetAllStepsForProductDeployment()
                    .OnlyProductsOrProductUpdatesOrBundles()
                    .ToList();
                model.UpgradePath = upgradePath;

                return Request.CreateResponse(HttpStatusCode.OK, model);
            }
            catch (Exception ex)
            {
                // Any failure while building the model, including errors from the configurator,
                // the product model provider or the formatter, becomes a 500 whose body lists the
                // selected products instead of a partial model.
                UpgradePathErrorModel errorModel = new UpgradePathErrorModel
                {
                    SelectedProducts = selectedProducts.ToList()
                };

                logger.Error("Unable to provide upgrade path model", ex);

                return Request.CreateResponse(HttpStatusCode.InternalServerError, errorModel);
            }
        }
    }
}
