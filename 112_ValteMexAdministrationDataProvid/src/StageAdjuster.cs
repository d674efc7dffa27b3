/*
 * Changes product stages in a catalog model in place. AlignRtmPackagesToGA moves RTM products and
 * bundles back to RC when their release date lies after a cutoff derived from the host's global
 * date. AlignStageToOptions forces every product to the configured stage and stage number. It does
 * so only on offline-bundle installs that aren't scalability engines and have a configured stage.
 */
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using System;
using System.Linq;


namespace ValteMex.Administration.DataProviders
{
    public class StageAdjuster : IStageAdjuster
    {
        private readonly IHostConfiguration hostConfiguration;
        private readonly ILogger logger;
        private readonly IOptions options;
        private readonly IOfflineBundleDetector offlineBundleDetector;
        private readonly IServerRoleProvider serverRoleProvider;

        public StageAdjuster(IHostConfiguration hostConfiguration, Func<Type, ILogger> loggerFactory, IOptions options, IOfflineBundleDetector offlineBundleDetector, IServerRoleProvider serverRoleProvider)
        {
            Require.NotNull(hostConfiguration, nameof(hostConfiguration));
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));
            Require.NotNull(offlineBundleDetector, nameof(offlineBundleDetector));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));

            this.hostConfiguration = hostConfiguration;
            this.offlineBundleDetector = offlineBundleDetector;
            this.serverRoleProvider = serverRoleProvider;
            this.options = options;
            logger = loggerFactory(GetType());
        }

        public void AlignRtmPackagesToGA(ProductCatalogModel model)
        {
            // The cutoff starts as the host's global date; when the model carries a later global
            // date, the current UTC time is used instead. Example: host date D and model date D
            // plus 10 days give a cutoff of now, so only RTM items released after now move to RC.
            DateTime globalInstallDateTimeFromHostConfiguration = hostConfiguration.GlobalDateTime;
            if (model.GlobalDateTime.HasValue)
            {
                if (model.GlobalDateTime.Value > globalInstallDateTimeFromHostConfiguration )
                {
                    globalInstallDateTimeFromHostConfiguration = DateTime.UtcNow;
                }
            }

            // ToList takes a snapshot before the stages are changed, and the release date must be
            // strictly after the cutoff.
            var packages = model.Catalog
                .Where(p => p.Type.IsProductOrBundle())
                .Where(p => p.Stage == ReleaseManagement.Model.ProductStage.Rtm)
                .Where(p => p.ReleaseDate > globalInstallDateTimeFromHostConfiguration)
                .ToList();

            if (packages.Count > 0)
            {
                logger.Info($"Aligning (change Product Stage from RTM to RC) packages according global date: '{globalInstallDateTimeFromHostConfiguration}' ..." +
                            string.Join(",", packages.Select(p => $" {p.Id}:{p.Version}")));
                // Only Stage changes; StageNumber is kept.
                packages.ForEach(p => p.Stage = ReleaseManagement.Model.ProductStage.Rc);
            }
        }

        public void AlignStageToOptions(ProductCatalogModel model)
        {
            // Any one of these conditions skips the whole alignment.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine || !offlineBundleDetector.IsOfflineBundle() || !options.ProductStage.HasValue)
            {
                return;
            }

            // An item is rewritten when either its stage or its stage number differs from the
            // options, and both are then set; items that IsProduct rejects are left alone.
            model.Catalog
                .Where(p => p.IsProduct())
                .Where(p => !p.Stage.Equals(options.ProductStage.Value) || !p.StageNumber.Equals(options.ProductStageNumberOverride))
                .ForEach(p =>
                {
                    logger.Info($"aligning {p.Name} to {options.ProductStage.Value} {options.ProductStageNumberOverride}");
                    p.Stage = options.ProductStage.Value;
                    p.StageNumber = options.ProductStageNumberOverride;
                });
        }
    }
}
