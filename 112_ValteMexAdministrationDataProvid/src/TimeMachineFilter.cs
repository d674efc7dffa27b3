/*
 * Drops from a catalog every product released after the configured TimeMachine date;
 * DateTime.MaxValue means the filter is off.
 */
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.DataProviders
{
    public class TimeMachineFilter : ITimeMachineFilter
    {
        private readonly ILogger logger;
        private readonly IOptions options;

        public TimeMachineFilter(Func<Type, ILogger> loggerFactory, IOptions options)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(options, nameof(options));

            this.options = options;
            logger = loggerFactory(GetType());
        }

        public void Filter(ProductCatalogModel productCatalog)
        {
            // Any earlier value switches the filter on and logs a warning each time it runs.
            if (options.TimeMachine < DateTime.MaxValue)
            {
                logger.Warn($"TimeMachine filter applied for {options.TimeMachine}");
                // The catalog is copied to a list, pruned and assigned back; products released
                // exactly at the TimeMachine date are kept because the test is strictly later.
                List<ProductModel> catalog = productCatalog.Catalog.ToList();
                catalog.RemoveAll(pm => pm.ReleaseDate > options.TimeMachine);
                productCatalog.Catalog = catalog;
            }
        }
    }
}
