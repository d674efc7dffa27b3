/*
 * Runs before path calculation and fails when the provider reports more than one selected instance
 * of the same product. It mirrors the installed-version check but applies to the user's selection.
 * The offending models are passed into the exception as the provider returned them.
 */
using System.Linq;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public class TargetVersionPathCalculationCondition : IPathCalculationCondition
    {
        private readonly IIncompatibleProductModelProvider incompatibleProductModelProvider;

        public TargetVersionPathCalculationCondition(IIncompatibleProductModelProvider incompatibleProductModelProvider)
        {
            Require.NotNull(incompatibleProductModelProvider, "incompatibleProductModelProvider");

            this.incompatibleProductModelProvider = incompatibleProductModelProvider;
        }

        public ConditionExecutionMoment ConditionExecutionMoment
        {
            get
            {
                return ConditionExecutionMoment.PrePathCalculation;
            }
        }

        public void Evaluate(ConditionParameters parameters)
        {
            Require.NotNull(parameters, "parameters");

            Require.NotNull(parameters.ProductsSelectedByUser, "ProductsSelectedByUser");

            // Only the selected products are inspected, so duplicates among the installed products
            // do not trigger this check.
            var incompatibleModels = this.incompatibleProductModelProvider.GetProductsWithMultipleInstances(parameters.ProductsSelectedByUser);
            if (incompatibleModels.Any())
            {
                throw new TargetVersionsErrorException("There are at least two version of the same product selected.", incompatibleModels);
            }
        }
    }
}
