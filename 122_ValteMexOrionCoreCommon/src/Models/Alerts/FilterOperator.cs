/*
 * Logical operator joining alert filter conditions; And is zero, the default.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	public enum FilterOperator
	{
		And,
		Or
	}
}
