/*
 * Runs before path calculation and fails when the provider reports more than one installed
 * instance of the same product. The offending models are passed into the exception as the provider
 * returned them.
 */
using System.Linq;

using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public class SourceVersionPathCalculationCondition : IPathCalculationCondition
    {
        private readonly IIncompatibleProductModelProvider incompatibleProductModelProvider;

        public SourceVersionPathCalculationCondition(IIncompatibleProductModelProvider incompatibleProductModelProvider)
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

            Require.NotNull(parameters.InstalledProducts, "InstalledProducts");

            // The result is not materialized, so Any and the exception each enumerate whatever
            // sequence the provider returned.
            var incompatibleModels = this.incompatibleProductModelProvider.GetProductsWithMultipleInstances(parameters.InstalledProducts);
            if (incompatibleModels.Any())
            {
                throw new SourceVersionsErrorException("There are at least two version of the same product installed.", incompatibleModels);
            }
        }
    }
}
