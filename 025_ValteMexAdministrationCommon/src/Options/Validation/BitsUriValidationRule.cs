using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;
using System;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class BitsUriValidationRule : BaseValidationRule
    {
        /// <summary>
        /// Validates option's value.
        /// </summary>
        /// <param name="optionName">Option name that is being validated</param>
        /// <param name="value">Option's value that is being validated</param>
        /// <returns>Validation result</returns>
        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            Require.NotNull(optionName);

            // An empty or null value passes, so the option may be given without a URL; otherwise
            // only absolute URLs pass.
            bool result = string.IsNullOrEmpty(value) || Uri.IsWellFormedUriString(value, UriKind.Absolute);

            return new ValidationRuleResult(optionName, $"should represent valid URL", result);
        }
    }
}
