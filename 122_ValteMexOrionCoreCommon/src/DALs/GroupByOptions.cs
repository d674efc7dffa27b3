/*
 * Grouping keys for poller assignments, numbered from 1, so default 0 names no member.
 */
namespace ValteMex.Orion.Core.Common.DALs;

public enum GroupByOptions
{
	NodeID = 1,
	PollInterval,
	StatCollection,
	RediscoveryInterval
}
