/*
 * Discovery result filters; Nothing is 0 and so the default.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum DiscoveryResultsFilterType
{
	Nothing,
	DateFound,
	DiscoveredBy,
	MachineType
}
