/*
 * Legacy operators; numbers differ from RuleProcessingComparison, e.g. IsGreaterThan is 1 here but
 * 2 there.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Models.LegacyRules
{
	public enum LegacyComparisonOperator
	{
		IsEqualTo,
		IsGreaterThan,
		IsLessThan,
		IsGreaterThanOrEqualTo,
		IsLessThanOrEqualTo,
		IsNotEqualTo,
		Contains,
		StartsWith,
		EndsWith
	}
}
