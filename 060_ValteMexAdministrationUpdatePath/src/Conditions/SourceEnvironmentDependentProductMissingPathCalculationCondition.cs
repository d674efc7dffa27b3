/*
 * Runs after path calculation and checks that every product in the installed and selected sets has
 * its requirements met. Each product's requirements and features must first exist in the product
 * catalog; otherwise a catalog exception is thrown at once. Each required Orion package must then
 * be present in either set at the same or a higher version. All failures are collected into one
 * result, and a single exception reports the products at fault together with the packages they
 * lack.
 */
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.Exceptions;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.DataProviders;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public class SourceEnvironmentDependentProductMissingPathCalculationCondition : IPathCalculationCondition
    {
        /// <summary>
        /// Accumulates across all checked products; neither list removes duplicates, so one missing
        /// package needed by two products is recorded twice.
        /// </summary>
        private class ConditionEvaluationResult
        {
            public System.Collections.Generic.List<ProductModel> ProductsWithErrors { get; } = new System.Collections.Generic.List<ProductModel>();
            public System.Collections.Generic.List<ProductModel> MissingProducts { get; } = new System.Collections.Generic.List<ProductModel>();
        }

        private readonly IProductModelProvider productModelProvider;

        public SourceEnvironmentDependentProductMissingPathCalculationCondition(IProductModelProvider productModelProvider)
        {
            Require.NotNull(productModelProvider, "productModelProvider");

            this.productModelProvider = productModelProvider;
        }

        public ConditionExecutionMoment ConditionExecutionMoment
        {
            get { return ConditionExecutionMoment.PostPathCalculation; }
        }

        public void Evaluate(ConditionParameters parameters)
        {
            Require.NotNull(parameters, "parameters");
            Require.NotNull(parameters.InstalledProducts, "InstalledProducts");
            Require.NotNull(parameters.ProductsSelectedByUser, "ProductsSelectedByUser");

            var result = this.EvaluateCondition(parameters);
            if (result.ProductsWithErrors.Any() || result.MissingProducts.Any())
            {
                throw new SourceEnvironmentDependentProductMissingException("Some of selected products have dependencies that haven't been found on source environment.", result.ProductsWithErrors, result.MissingProducts);
            }
        }

        private ConditionEvaluationResult EvaluateCondition(ConditionParameters parameters)
        {
            var result = new ConditionEvaluationResult();

            // Installed products are checked as well as selected ones, so an unmet requirement of
            // an untouched installed product also fails the condition.
            foreach (var installedProduct in parameters.InstalledProducts)
            {
                this.CheckRequirements(parameters, installedProduct, result);
            }

            foreach (var selectedProduct in parameters.ProductsSelectedByUser)
            {
                this.CheckRequirements(parameters, selectedProduct, result);
            }

            return result;
        }

        private void CheckRequirements(ConditionParameters parameters, ProductModel newProduct, ConditionEvaluationResult result)
        {
            // Throws before any requirement is matched, so a catalog gap aborts the whole
            // evaluation instead of being collected.
            this.VerifyAllRequirementsAreInProductCatalog(newProduct);

            // Only requirements that resolve to Orion packages are matched against the
            // environment; ToArray forces every one to be checked, so each missing package is
            // recorded rather than stopping at the first.
            if (newProduct.Requirements.Select(packageReference => this.productModelProvider.GetProductModel(packageReference.Name, packageReference.Version))
                .Where(product => product?.Type == PackageType.OrionPackage)
                .Select(product => this.RequiredAndCompatibleProductIsNotInstalled(parameters, product, result)).ToArray()
                .Any(missing => missing))
            {
                result.ProductsWithErrors.Add(newProduct);
            }
        }

        private bool RequiredAndCompatibleProductIsNotInstalled(ConditionParameters parameters, ProductModel reqProduct, ConditionEvaluationResult result)
        {
            // A requirement counts as missing when no product has the same Id at or above the
            // required version: for required X 2.0, installed X 1.5 is missing, while X 2.1
            // satisfies it.
            var missingProducts = parameters.InstalledProducts.Union(parameters.ProductsSelectedByUser).All(product => product.Id != reqProduct.Id || product.Version < reqProduct.Version);
            if (missingProducts)
            {
                result.MissingProducts.Add(reqProduct);
            }

            return missingProducts;
        }

        private void VerifyAllRequirementsAreInProductCatalog(ProductModel newProduct)
        {
            var missing = newProduct.GetRequirementsAndFeatures().Select(packageReference => new { packageReference, product = this.productModelProvider.GetProductModel(packageReference.Name, packageReference.Version) })
                .Where(requirement => requirement.product == null)
                .Select(requirement => requirement.packageReference)
                .ToArray();

            if (missing.Any())
            {
                throw new MissingRequiredProductsFromProductCatalogException(missing);
            }
        }
    }
}
