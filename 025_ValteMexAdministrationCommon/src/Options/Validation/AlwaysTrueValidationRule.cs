/*
 * Accepts any value, including null, and returns an empty message.
 */
using ValteMex.Administration.Contract.Host.Options;

namespace ValteMex.Administration.Common.Options.Validation
{
    internal class AlwaysTrueValidationRule : BaseValidationRule
    {
        protected override ValidationRuleResult Validate(string optionName, string value)
        {
            return new ValidationRuleResult(optionName, string.Empty, true);
        }
    }
}
