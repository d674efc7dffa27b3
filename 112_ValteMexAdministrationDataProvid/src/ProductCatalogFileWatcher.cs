/*
 * Keeps the product catalog current by reloading it whenever the cached catalog file in the
 * installers location is created or changed. The constructor loads the catalog once.
 * RegisterProductCatalogFileWatcher then starts a FileSystemWatcher on that single file name, and
 * its handlers call the refresh service. DisableRaisingEvents, EnableRaisingEvents and Dispose all
 * use the watcher, so RegisterProductCatalogFileWatcher must have run before them.
 */
using System;
using System.IO;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders
{
    public sealed class ProductCatalogFileWatcher : IProductCatalogFileWatcher, IDisposable
    {
        private readonly string productCatalogDirectory;
        private readonly IProductCatalogRefreshService productCatalogRefreshService;
        private readonly ILogger logger;
        private FileSystemWatcher watcher;

        public ProductCatalogFileWatcher(IInstallerPathsProvider installerPathsProvider, Func<Type, ILogger> loggerFactory,
            IProductCatalogRefreshService productCatalogRefreshService)
        {
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(productCatalogRefreshService, nameof(productCatalogRefreshService));

            productCatalogDirectory = installerPathsProvider.InstallersLocation;
            logger = loggerFactory(GetType());
            this.productCatalogRefreshService = productCatalogRefreshService;

            // A failed first load is logged instead of thrown. The object can still be built and
            // later pick up a catalog file that appears.
            try
            {
                this.productCatalogRefreshService.Refresh();
            }
            catch (Exception ex)
            {
                logger.Error("Failed to load product catalog when starting ProductCatalogFileWatcher", ex);
            }
        }
        public void Dispose()
        {
            watcher.Dispose();
        }

        public void RegisterProductCatalogFileWatcher()
        {
            // Repeated calls keep the first watcher, so handlers are never attached twice.
            if (watcher != null)
            {
                logger.Debug("Product catalog file watcher is already registered");
                return;
            }

            logger.Info("Registering product catalog file watcher");

            // The filter is the exact default catalog file name, so the legacy file and other
            // files in the directory raise no events.
            watcher = new FileSystemWatcher(productCatalogDirectory, ProductCatalogConstants.DefaultFileName);
            watcher.Changed += OnPcChanged;
            watcher.Created += OnPcCreated;
            watcher.Deleted += OnPcDeleted;
            // A rename is only logged, like a deletion, and triggers no reload.
            watcher.Renamed += OnPcDeleted;
            watcher.EnableRaisingEvents = true;
        }

        public void DisableRaisingEvents()
        {
            watcher.EnableRaisingEvents = false;
        }

        public void EnableRaisingEvents()
        {
            watcher.EnableRaisingEvents = true;
        }

        private void OnPcChanged(object sender, FileSystemEventArgs e)
        {
            try
            {
                // FileSystemWatcher raises events on thread-pool threads and often reports one
                // write as several changes. Turning events off during the refresh drops the ones
                // that arrive meanwhile, and the finally block turns them back on even when the
                // refresh fails.
                DisableRaisingEvents();

                logger.Info($"Product catalog file {e.Name} was changed. Reloading.");
                productCatalogRefreshService.Refresh();
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to reload product catalog after {e.Name} was changed", ex);
            }
            finally
            {
                EnableRaisingEvents();
            }
        }

        private void OnPcCreated(object sender, FileSystemEventArgs e)
        {
            logger.Info($"Product catalog file {e.Name} was created. Loading.");
            // Unlike the change handler, this one leaves events on.
            try
            {
                productCatalogRefreshService.Refresh();
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to load product catalog after {e.Name} was created", ex);
            }
        }

        private void OnPcDeleted(object sender, FileSystemEventArgs e)
        {
            logger.Info($"Product catalog file {e.Name} was deleted or renamed.");
        }
    }
}
