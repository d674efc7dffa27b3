/*
 * Validates a rule definition against a policy rule.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Validation
{
    public interface IRuleAndPolicyValidator
    {
        ValidationResult Validate(ILogRule logRuleDefinition, ILogRule policy);
    }
}
