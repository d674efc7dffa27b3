/*
 * Rejects the user's product selection after the update path has been calculated when a detected
 * database engine is outside a product's supported list. It reads the ProductsSelectedByUser and
 * DbVersion values of ConditionParameters and raises DbDowngradeErrorException with every
 * offending product.
 */
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using ValteMex.ReleaseManagement.Model;
using System.Linq;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class DbDowngradePathCalculationCondition : IPathCalculationCondition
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

            // When the database version is Undetected, the check is skipped and no products are
            // rejected.
            if (parameters.DbVersion == DbVersions.Undetected)
            {
                return;
            }

            // A product with a null or empty SupportedDatabases list counts as compatible. For
            // example, a product that supports only X and Y, checked against Z, is collected.
            var incompatibleSelectedProducts = parameters.ProductsSelectedByUser
                .Where(product => !product.SystemRequirements.SupportedDatabases.IsNullOrEmpty()
                && !product.SystemRequirements.SupportedDatabases.Contains(parameters.DbVersion))
                .ToArray();

            if (incompatibleSelectedProducts.Any())
            {
                throw new DbDowngradeErrorException("Installed DB engine is incompatible with some selected products.", incompatibleSelectedProducts);
            }
        }
    }
}
