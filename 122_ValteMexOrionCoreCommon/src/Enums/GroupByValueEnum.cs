/*
 * Grouping choices numbered from zero: Author 0, Tags 1, PollerType 2.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum GroupByValueEnum
{
	Author,
	Tags,
	PollerType
}
