/*
 * Removes the requirements named in the SkipRequirements option from every given package. The
 * option is a comma-separated list, and its names are trimmed and matched ignoring case. When the
 * option is null or empty, the packages are left untouched and nothing is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogRequirementsFilter : IProductCatalogRequirementsFilter
    {
        private readonly IOptions options;
        private readonly ILogger logger;

        public ProductCatalogRequirementsFilter(IOptions options, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.options = options;
            logger = loggerFactory(GetType());
        }

        public void SkipRequirements(IEnumerable<ProductModel> packages)
        {
            if (options.SkipRequirements.IsNullOrEmpty())
            {
                return;
            }

            HashSet<string> requirementsToSkip = GetRequirementsToSkip(options);
            // Each package's Requirements is replaced by a new filtered array. For example, the
            // option ' A, b' drops requirements named 'a' and 'B'.
            foreach (ProductModel package in packages)
            {
                package.Requirements = package.Requirements.Where(x => !requirementsToSkip.Contains(x.Name)).ToArray();
            }

            // Logs the parsed set of names, not the names actually removed from packages.
            logger.Info($"Skipped requirements: {string.Join(", ", requirementsToSkip)}");
        }

        private HashSet<string> GetRequirementsToSkip(IOptions options)
        {
            // Splitting ' A , a' gives 'A' and 'a' after trimming, and the case-insensitive set
            // collapses them into one entry.
            return new HashSet<string>(options.SkipRequirements.Split(',').Select(x => x.Trim()), StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
