/*
 * Runs before path calculation and checks the target environment for incompatible product pairs.
 * The target is the user's selection plus the installed products the selection does not replace.
 * Any pairs found are logged at debug level and then thrown with a translated message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public class TargetEnvironmentIncompatiblePathCalculationCondition : IPathCalculationCondition
    {
        private readonly IIncompatibleProductModelProvider incompatibleProductModelProvider;
        private readonly ITranslator translator;
        private readonly ILogger logger;

        public TargetEnvironmentIncompatiblePathCalculationCondition(IIncompatibleProductModelProvider incompatibleProductModelProvider, ITranslator translator, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(incompatibleProductModelProvider, "incompatibleProductModelProvider");
            Require.NotNull(translator, "translator");
            Require.NotNull(loggerFactory, "loggerFactory");

            this.incompatibleProductModelProvider = incompatibleProductModelProvider;
            this.translator = translator;
            // The logger is created for the runtime type, so a derived class logs under its own
            // type.
            this.logger = loggerFactory(this.GetType());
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

            var notUpdatedProducts = GetNotUpdatedProducts(parameters);
            // Selected products come first in the union, and installed products the user is not
            // updating are added.
            var allProductsForTargetEnvironment = parameters.ProductsSelectedByUser.Union(notUpdatedProducts);

            var incompatibleProducts = this.incompatibleProductModelProvider.GetIncompatibleProducts(allProductsForTargetEnvironment).ToArray();
            if (incompatibleProducts.Any())
            {
                var message = this.translator.Translate("Some selected products are incompatible.");
                this.LogProductsList(incompatibleProducts, "Some selected products are incompatible");
                throw new TargetEnvironmentIncompatibleException(message, incompatibleProducts);
            }
        }

        /// <summary>
        /// An installed entry is kept only if it is a product and its Id is not in the set being
        /// updated; null InstalledProducts is treated as empty. For example, with bundle B
        /// (requiring P1, P2) selected and P1, P3 installed, only P3 is kept.
        /// </summary>
        private static IEnumerable<ProductModel> GetNotUpdatedProducts(ConditionParameters parameters)
        {
            var productsToUpdate = parameters.ProductsSelectedByUser.SelectMany(GetProductIds).ToHashSet();
            return (parameters.InstalledProducts ?? Enumerable.Empty<ProductModel>())
                .Where(x => x.IsProduct() && !productsToUpdate.Contains(x.Id));
        }

        /// <summary>
        /// Bundle requirement names are yielded as ids, so the products a selected bundle contains
        /// count as being updated.
        /// </summary>
        private static IEnumerable<string> GetProductIds(ProductModel productModel)
        {
            yield return productModel.Id;

            if (productModel.IsBundle())
            {
                foreach (var requirement in productModel.Requirements)
                {
                    yield return requirement.Name;
                }
            }
        }

        /// <summary>
        /// Formats each pair as "[Name DisplayVersion &amp; Name DisplayVersion]" joined by commas;
        /// a null or empty array logs a placeholder instead.
        /// </summary>
        private void LogProductsList(Tuple<ProductModel, ProductModel>[] products, string message)
        {
            if (products == null || !products.Any())
            {
                this.logger.Debug(message + ": [empty or null collection]");
                return;
            }

            var productsJoined = string.Join(", ", products
                .Select(pair => $"[{pair.Item1.Name} {pair.Item1.DisplayVersion} & {pair.Item2.Name} {pair.Item2.DisplayVersion}]")
                .ToArrayIfNeeded());

            this.logger.Debug($"{message}: {productsJoined}");
        }
    }
}
