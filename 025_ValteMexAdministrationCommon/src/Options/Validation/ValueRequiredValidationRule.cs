/*
 * Fails only on null; an empty string counts as supplied.
 */
using ValteMex.Administration.Contract.Host.Options;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class ValueRequiredValidationRule : BaseValidationRule
    {
        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            return new ValidationRuleResult(optionName, "Argument is required.", value != null);
        }
    }
}
