/*
 * Comparison kinds for rule conditions, implicitly numbered from 0.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
	public enum RuleProcessingComparison
	{
		IsEqualTo,
		IsNotEqualTo,
		IsGreaterThan,
		IsGreaterThanOrEqualTo,
		IsLessThan,
		IsLessThanOrEqualTo,
		Contains,
		DoesNotContain,
		StartsWith,
		DoesNotStartWith,
		EndsWith,
		DoesNotEndWith,
		IsEmpty,
		IsNotEmpty,
		IsBetween,
		IsNotBetween,
		MatchesRegex,
		DoesNotMatchRegex,

		/// <summary>
		/// Numbering runs on past the blank line: IsInSubnet is 18, and inserting any member above
		/// shifts every later value.
		/// </summary>
		IsInSubnet,
		IsNotInSubnet,
		IsInSubnetNetMask,
		IsNotInSubnetNetMask
	}
}
