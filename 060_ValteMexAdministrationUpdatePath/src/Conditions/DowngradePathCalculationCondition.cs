/*
 * Rejects a selection before path calculation when any selected product has a lower version than
 * the installed product with the same Id. Installed and selected products are paired by Id. Each
 * pair whose installed version is higher is reported through DowngradeErrorException, which
 * carries the selected models.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class DowngradePathCalculationCondition : IPathCalculationCondition
    {
        public ConditionExecutionMoment ConditionExecutionMoment
        {
            get
            {
                return ConditionExecutionMoment.PrePathCalculation;
            }
        }

        public void Evaluate(ConditionParameters parameters)
        {
            Require.NotNull(parameters, nameof(parameters));
            Require.NotNull(parameters.InstalledProducts, nameof(parameters.InstalledProducts));
            Require.NotNull(parameters.ProductsSelectedByUser, nameof(parameters.ProductsSelectedByUser));

            // Each pair holds the installed model as Key and the first selected model with the
            // same Id as Value. Installed products with no selected counterpart are dropped. For
            // example, installed 2.0 paired with selected 1.5 is kept, while 2.0 paired with 2.0
            // is not.
            IEnumerable<KeyValuePair<ProductModel, ProductModel>> downgradedProducts = parameters.InstalledProducts
                .Where(installedProduct => parameters.ProductsSelectedByUser.Any(e => e.Id == installedProduct.Id))
                .Select(installedProductWithPair => new KeyValuePair<ProductModel, ProductModel>(installedProductWithPair, parameters.ProductsSelectedByUser.First(e => e.Id == installedProductWithPair.Id)))
                .Where(pair => pair.Key.Version > pair.Value.Version);

            if (downgradedProducts.Any())
            {
                // The exception lists the selected (lower) versions, not the installed ones.
                throw new DowngradeErrorException("Selected products have lower version than installed ones.", downgradedProducts.Select(e => e.Value));
            }
        }
    }
}
