/*
 * Checks that whenever an RmServiceUrl option is given, a CatalogStage option is also given and is
 * neither Production nor Staging. The public Validate reads both keys from the option dictionary,
 * passes the decision to a private overload, and wraps the outcome in a result keyed to
 * RmServiceUrl.
 */
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Extensions;

namespace ValteMex.Administration.Common.Options.Validation
{
    using System.Collections.Generic;
    using Contract.ObjectModel;

    public class RmServiceUrlValidationRule : IOptionValidationRule
    {
        public ValidationRuleResult Validate(string optionName, IDictionary<string, string> options)
        {
            Require.NotNull(options, nameof(options));

            // A missing key leaves the variable null, which the private check treats the same as
            // an empty value.
            options.TryGetValue("RmServiceUrl", out var rmServiceUrl);
            options.TryGetValue("CatalogStage", out var catalogStage);

            var isValid = Validate(rmServiceUrl, catalogStage);

            return new ValidationRuleResult("RmServiceUrl",
                "CatalogStage should be set when RmServiceUrl provided. Allowed CatalogStage values: CI, Stable", isValid);
        }

        private bool Validate(string rmServiceUrlOption, string catalogStageOption)
        {
            if (string.IsNullOrWhiteSpace(rmServiceUrlOption))
                return true;

            if (string.IsNullOrWhiteSpace(catalogStageOption))
                return false;

            // For example, with RmServiceUrl set, a CatalogStage of "Production" fails, while "CI"
            // or "Stable" passes.
            if (catalogStageOption.EqualsIgnoreCase("Production") || catalogStageOption.EqualsIgnoreCase("Staging"))
                return false;

            return true;
        }
    }
}
