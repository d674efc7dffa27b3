using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class BooleanValidationRule : BaseValidationRule
    {
        private bool Validate(string value)
        {
            // Unlike KeyExistsBooleanValidationRule, a switch given with no value fails here.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            return bool.TryParse(value, out _);
        }

        /// <summary>
        /// Validates option's value.
        /// </summary>
        /// <param name="optionName">Option name that is being validated</param>
        /// <param name="value">Option's value that is being validated</param>
        /// <returns>Validation result</returns>
        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            Require.NotNull(optionName);
            var result = this.Validate(value);
            return new ValidationRuleResult(optionName, "Value should be true/false.", result);
        }
    }
}
