/*
 * Reads back saved installation recovery data and serves its parts to the installer. The persisted
 * InstallerRecoveryData is loaded lazily on first use and kept for the instance's lifetime, with
 * null meaning no recovery file; every getter goes through RecoveryData, which throws
 * InvalidOperationException when there is none, so callers should check IsDataPresent first.
 * ShouldPerformRecovery combines that presence with either the ForceRecovery option or the answer
 * recorded by SetUserChoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.Recovery;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders.Recovery
{
    public class RecoveryDataProvider : IRecoveryDataProvider
    {
        private readonly IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory;
        private readonly IPersistenceProvider persistenceProvider;
        private readonly IOipHandler oipHandler;
        private readonly IOptions options;
        private readonly ILogger log;

        /// <summary>
        /// Reads the store at most once per instance; a file written or removed afterwards is not
        /// noticed, and an exception thrown by the first read is cached by Lazy and rethrown on
        /// each later access.
        /// </summary>
        private readonly Lazy<InstallerRecoveryData> recoveryFileData;
        /// <summary>
        /// Null until SetUserChoice is called, which ShouldPerformRecovery treats as no recovery
        /// unless recovery is forced.
        /// </summary>
        private bool? userChoice;

        private InstallerRecoveryData RecoveryData => recoveryFileData.Value ?? throw new InvalidOperationException("No recovery file found.");

        public RecoveryDataProvider(
            IProductCatalogQueryProviderFactory productCatalogQueryProviderFactory,
            IPersistenceProvider persistenceProvider,
            IOipHandler oipHandler,
            IOptions options,
            Func<Type, ILogger> logFactory)
        {
            Require.NotNull(productCatalogQueryProviderFactory, nameof(productCatalogQueryProviderFactory));
            Require.NotNull(persistenceProvider, nameof(persistenceProvider));
            Require.NotNull(oipHandler, nameof(oipHandler));
            Require.NotNull(options, nameof(options));
            Require.NotNull(logFactory, nameof(logFactory));

            this.persistenceProvider = persistenceProvider;
            this.oipHandler = oipHandler;
            this.options = options;
            this.productCatalogQueryProviderFactory = productCatalogQueryProviderFactory;

            log = logFactory(GetType());
            recoveryFileData = new Lazy<InstallerRecoveryData>(TryReadFile);
        }

        public bool IsDataPresent() => recoveryFileData.Value != null;

        public bool ShouldPerformRecovery()
        {
            bool isDataPresent = IsDataPresent();
            if (options.ForceRecovery && isDataPresent)
            {
                return true;
            }

            // Cases: forced with data gives true; without data the answer is false even when
            // forced or chosen; otherwise only an explicit true choice gives true, and no choice
            // gives false.
            return (userChoice.HasValue && isDataPresent) && userChoice.Value;
        }

        /// <summary>
        /// Maps each saved package, in saved order, to its model in a catalog built from models; a
        /// single package missing from that catalog aborts the whole call.
        /// </summary>
        public ProductModel[] GetProductPath(IReadOnlyCollection<ProductModel> models)
        {
            IProductCatalogQueryProvider modelProvider = productCatalogQueryProviderFactory.Create(models);
            return RecoveryData.Packages.Select(package => GetPackageFromCatalog(package, modelProvider)).ToArray();
        }

        public InstallChainItem[] GetUnInstallPath()
        {
            // A null UnInstallItems, as written when the collector got no uninstall items, comes
            // back as an empty array.
            return RecoveryData.UnInstallItems ?? Array.Empty<InstallChainItem>();
        }

        public string GetOipSessionId() => RecoveryData.OipSessionId;

        public string GetProductsLocale() => RecoveryData.ProductsLocale;

        public string GetMainPollerHostName() => RecoveryData.MainPollerAddress;

        public InstallationWorkflow GetWorkflowType() => RecoveryData.WorkflowType;

        public ServerRole GetServerRole() => new ServerRole(RecoveryData.ServerType, RecoveryData.HighAvailability);

        /// <summary>
        /// This and GetInstallerVariables return new collections, so changing the returned list or
        /// dictionary does not alter the loaded recovery data's own collections.
        /// </summary>
        public List<SelectedProduct> GetSelectedProducts() => RecoveryData.SelectedProducts.ToList();

        public IDictionary<string, string> GetInstallerVariables() => RecoveryData.InstallerVariables.ToDictionary(pair => pair.Key, pair => pair.Value);

        public void SetUserChoice(bool doRecovery)
        {
            userChoice = doRecovery;
            // The choice is stored before the OIP event is sent, so ShouldPerformRecovery sees it
            // even if sending fails.
            oipHandler.SendEvent(OipStrings.RecoveryModeDecision, doRecovery.ToString(), true, false);
            log.Debug($"User answer to recovery page: {doRecovery}.");
        }

        private ProductModel GetPackageFromCatalog(ReleaseManagement.Model.PackageReference package, IProductCatalogQueryProvider modelProvider)
        {
            ProductModel productModel = modelProvider.Find(package);

            if (productModel is null)
                throw new InvalidOperationException($"Package {package.Name} {package.Version} was not found in product catalog. Cannot proceed with recovery.");

            return productModel;
        }

        /// <summary>
        /// Only the first stored record is used; an empty result becomes null, which IsDataPresent
        /// reports as no data.
        /// </summary>
        private InstallerRecoveryData TryReadFile() => persistenceProvider.Retrieve<InstallerRecoveryData>().FirstOrDefault();
    }
}
