/*
 * Rejects the user's selection after the update path has been calculated when the OS version is
 * not in a selected product's supported list. It reads ProductsSelectedByUser and OsVersion,
 * collects every offending product and throws OsDowngradeErrorException with them.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using System.Linq;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class OsDowngradePathCalculationCondition : IPathCalculationCondition
    {
        public ConditionExecutionMoment ConditionExecutionMoment
        {
            get
            {
                return ConditionExecutionMoment.PostPathCalculation;
            }
        }

        public void Evaluate(ConditionParameters parameters)
        {
            Require.NotNull(parameters, nameof(parameters));
            Require.NotNull(parameters.ProductsSelectedByUser, nameof(parameters.ProductsSelectedByUser));

            // Products with a null or empty SupportedOS list pass. Unlike the database check, no
            // OsVersion value causes the check to be skipped.
            var incompatibleSelectedProducts = parameters.ProductsSelectedByUser.Where(product => !product.SystemRequirements.SupportedOS.IsNullOrEmpty() && !product.SystemRequirements.SupportedOS.Contains(parameters.OsVersion)).ToArrayIfNeeded();

            if (incompatibleSelectedProducts.Any())
            {
                throw new OsDowngradeErrorException("Installed OS version is incompatible with some of selected products.", incompatibleSelectedProducts);
            }
        }
    }
}
