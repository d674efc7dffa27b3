using System.Text.RegularExpressions;
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options.Validation
{
    public abstract class RegexValidationRule : BaseValidationRule
    {
        private readonly string pattern;

        protected RegexValidationRule(string pattern)
        {
            this.pattern = pattern;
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

            // Empty string passes; null or a null pattern fails. The pattern is anchored, so the
            // whole value must match.
            bool result = value == string.Empty
                || !(string.IsNullOrEmpty(value) || this.pattern == null) && Regex.IsMatch(value, this.pattern);

            return new ValidationRuleResult(optionName, "Value should be in a correct format", result);
        }
    }
}
