/*
 * Comparison operators for alert conditions, Equal being zero and default.
 */
namespace ValteMex.Orion.Core.Common.Models.Alerts
{
	public enum ComparisonType
	{
		Equal,
		Less,
		Greater,
		NotEqual,
		Contains
	}
}
