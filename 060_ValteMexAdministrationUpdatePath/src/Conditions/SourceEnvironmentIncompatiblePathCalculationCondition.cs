/*
 * Runs before path calculation and fails when the installed products are incompatible with one
 * another. The check only covers products that offer an automatic update or are not components or
 * opkg packages. A translated message and its details are then thrown together with the
 * incompatible pairs.
 */
using System;
using System.Linq;

using ValteMex.Administration.Contract.Installer.i18n;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Administration.UpdatePathResolver.Conditions.Exceptions;

namespace ValteMex.Administration.UpdatePathResolver.Conditions
{
    public class SourceEnvironmentIncompatiblePathCalculationCondition : IPathCalculationCondition
    {
        private readonly IIncompatibleProductModelProvider incompatibleProductModelProvider;
        private readonly ITranslator translator;

        public SourceEnvironmentIncompatiblePathCalculationCondition(IIncompatibleProductModelProvider incompatibleProductModelProvider, ITranslator translator)
        {
            Require.NotNull(incompatibleProductModelProvider, "incompatibleProductModelProvider");
            Require.NotNull(translator, "translator");

            this.incompatibleProductModelProvider = incompatibleProductModelProvider;
            this.translator = translator;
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

            // Installed components and opkg packages without an automatic update are left out, so
            // they never cause this failure.
            var installedProducts = parameters.InstalledProducts.Where(model => model.IsAutomaticUpdateAvailable || !model.Type.IsComponentOrOpkg()).ToArray();

            // Materialized once so that the emptiness test and the exception share the same
            // result.
            var incompatibleProducts = this.incompatibleProductModelProvider.GetIncompatibleProducts(installedProducts).ToArray();
            if (incompatibleProducts.Any())
            {
                var message = this.translator.Translate("An installed product is incompatible with your selections.");
                var details = this.translator.Translate("To complete your installation process, uninstall the incompatible product, and re-install a compatible version using the \"Select Additional Products.\"");
                throw new SourceEnvironmentIncompatibleException(message, details, incompatibleProducts);
            }
        }
    }
}
