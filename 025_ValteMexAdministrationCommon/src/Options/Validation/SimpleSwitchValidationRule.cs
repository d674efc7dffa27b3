/*
 * Used for options that take no argument: valid only when the value is null or empty.
 */
using ValteMex.Administration.Contract.Host.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class SimpleSwitchValidationRule : BaseValidationRule
    {
        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            Require.NotNull(optionName);

            return new ValidationRuleResult(optionName, "Does not accept any arguments.", string.IsNullOrEmpty(value));
        }
    }
}
