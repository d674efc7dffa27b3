/*
 * Resolves the product catalog endpoint from a dictionary of host entries keyed by
 * "ProductCatalogWebApiHost_" plus a stage name, and exposes the download and auto-update options.
 * The stage comes from catalogStageProvider, falling back to the value resolved for the "default"
 * key, and is stored after the first lookup. The chosen host is either formatted against the BITS
 * URI with the remote file name or, for a non-default stage, adjusted by the options'
 * product-stage rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.DataProviders.WebApi
{
    using ValteMex.Administration.Common.Options;
    using ValteMex.Administration.Common.Installer.Session;
    using Extensions;
    using Utils.Extensions;

    public class WebApiProductCatalogProviderSettings : IWebApiProductCatalogProviderSettings
    {
        private readonly IOptions options;
        private readonly ICatalogStageProvider catalogStageProvider;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly Dictionary<string, string> productCatalogWebApiHosts;

        private string catalogStage;
        /// <summary>
        /// Resolved on first use rather than in the constructor; a null result would be looked up
        /// again on the next access.
        /// </summary>
        private string CatalogStage => catalogStage ?? (catalogStage = GetCatalogStage());

        private readonly string productCatalogWebApiHostTemplate = "ProductCatalogWebApiHost_{0}";
        private readonly string productCatalogDefaultStageKeyName = "default";

        public WebApiProductCatalogProviderSettings(
            IOptions options,
            ICatalogStageProvider catalogStageProvider,
            IServerRoleProvider serverRoleProvider,
            Dictionary<string, string> productCatalogWebApiHosts)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(catalogStageProvider, nameof(catalogStageProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotEmpty(productCatalogWebApiHosts);

            this.options = options;
            this.catalogStageProvider = catalogStageProvider;
            this.serverRoleProvider = serverRoleProvider;
            this.productCatalogWebApiHosts = productCatalogWebApiHosts;
        }

        public string ProductCatalogEndpoint
        {
            get
            {
                // Example: stage "RC" builds the key "ProductCatalogWebApiHost_RC", which is
                // matched ignoring case; First throws if no key matches.
                var definedEndpoint = GetValueFromWebApiHosts(productCatalogWebApiHostTemplate, CatalogStage);
                return definedEndpoint;
            }
        }

        public DownloadCatalogType DownloadCatalogType => GetDownloadCatalogType();

        public bool AutoUpdate => options.AutoUpdate;

        private DownloadCatalogType GetDownloadCatalogType()
        {
            // The scalability engine role always gets NoDownload, whatever the option says.
            if (serverRoleProvider.InstallationRole.IsScalabilityEngine)
                return DownloadCatalogType.NoDownload;

            // If parsing fails, result keeps the enum's zero value, and that value is returned.
            Enum.TryParse(options.DownloadCatalogType, true, out DownloadCatalogType result);
            return result;
        }

        private string GetCatalogStage()
        {
            var catalogStageFromConfiguration = catalogStageProvider.GetCatalogStage();
            if (!string.IsNullOrEmpty(catalogStageFromConfiguration))
                return catalogStageFromConfiguration;
            // The value resolved for the default key is then used as the stage name, so
            // ProductCatalogEndpoint performs a second lookup with it.
            return GetValueFromWebApiHosts(productCatalogWebApiHostTemplate, productCatalogDefaultStageKeyName);
        }

        private string GetValueFromWebApiHosts(string template, string stageName)
        {
            var webApiHost = productCatalogWebApiHosts
                .First(pc => pc.Key.Equals(string.Format(template, stageName), StringComparison.InvariantCultureIgnoreCase)).Value;

            // When formatting succeeds, the formatted URI is returned and the stage adjustment is
            // skipped.
            if (webApiHost.TryFormatUri(options.BitsURI, ProductCatalogConstants.RemoteFileName, out var result))
                return result;

            // The default key's value is returned as stored; any other stage's host goes through
            // the options' product-stage adjustment.
            return stageName == productCatalogDefaultStageKeyName ? webApiHost : options.AdjustEndpointBasedOnProductStage(webApiHost);
        }
    }
}
