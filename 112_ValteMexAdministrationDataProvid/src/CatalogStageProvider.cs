/*
 * Resolves which product catalog stage is in effect, taking only stage names that have a matching
 * entry in the configured web API host map. The command-line option wins, then the CatalogStage
 * value under the Installer registry subkey, and an empty string means no stage was set or
 * recognized.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Registry;


namespace ValteMex.Administration.DataProviders
{
    public class CatalogStageProvider : ICatalogStageProvider
    {
        private readonly IOptions options;
        private readonly IRegistryProvider registryProvider;
        private readonly Dictionary<string, string> productCatalogWebApiHosts;
        /// <summary>
        /// A stage is recognized when the host map holds a key built from this template, for
        /// example ProductCatalogWebApiHost_beta for the stage beta.
        /// </summary>
        private readonly string productCatalogWebApiHostTemplate = "ProductCatalogWebApiHost_{0}";

        public CatalogStageProvider(IOptions options, IRegistryProvider registryProvider, Dictionary<string, string> productCatalogWebApiHosts)
        {
            Require.NotNull(options, "options");
            Require.NotNull(registryProvider, "registryProvider");
            // An empty host map is rejected here, since no stage could be recognized without it.
            Require.NotEmpty(productCatalogWebApiHosts);

            this.registryProvider = registryProvider;
            this.options = options;
            this.productCatalogWebApiHosts = productCatalogWebApiHosts;
        }

        public string GetCatalogStage()
        {
            var optionStage = options.CatalogStage;
            // An option naming an unknown stage is ignored and the registry is consulted instead.
            if (!string.IsNullOrEmpty(optionStage) && IsCatalogStageRecognized(optionStage))
            {
                return optionStage;
            }

            // The registry value is used only when it can be read and also names a known stage.
            if (registryProvider.TryGetValueAsString(
                RegistryKeys.SubKey(RegistryKeys.OrionReg64Path, "Installer"),
                "CatalogStage", out string registryStage)
                && IsCatalogStageRecognized(registryStage))
            {
                return registryStage;
            }

            // An empty result lets callers treat the catalog as the production stage.
            return string.Empty;
        }

        /// <summary>
        /// Keys are lowercased and then compared ignoring case, so "ProductCatalogWebApiHost_Beta"
        /// matches the stage "beta".
        /// </summary>
        private bool IsCatalogStageRecognized(string stageName)
        {
            return productCatalogWebApiHosts.Keys.Select(k => k.ToLowerInvariant())
                .Contains(string.Format(productCatalogWebApiHostTemplate, stageName), StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
