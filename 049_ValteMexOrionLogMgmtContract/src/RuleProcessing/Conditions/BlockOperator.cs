/*
 * Logical operators for combining condition blocks: And, Or, Not.
 */
namespace ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Conditions
{
	public enum BlockOperator
	{
		And,
		Or,
		Not
	}
}
