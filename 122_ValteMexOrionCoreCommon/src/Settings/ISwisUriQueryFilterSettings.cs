/*
 * Limits for SWIS URI query filtering: subquery ID and bounds counts, and the search depth for
 * previewing subentities.
 */
namespace ValteMex.Orion.Core.Common.Settings
{
	public interface ISwisUriQueryFilterSettings
	{
		int MaxSubqueryIdCount { get; }

		int MaxSubqueryBoundsCount { get; }

		int MaxSearchDepthOfSubentitiesToPreview { get; }
	}
}
