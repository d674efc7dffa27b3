/*
 * Tree lookup mode: exact match, or fall back to the closest parent.
 */
namespace ValteMex.Orion.Core.Common.Data;

public enum TreeSearchType
{
	Exact,
	ExactOrClosestParent
}
