/*
 * Validates a single rule definition.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Validation
{
	public interface IRuleValidator
	{
		ValidationResult Validate(ILogRule logRuleDefinition);
    }
}
