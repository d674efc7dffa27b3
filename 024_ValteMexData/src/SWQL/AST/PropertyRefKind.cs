/*
 * Kinds a property reference in the query syntax tree can take.
 */
namespace ValteMex.Data.SWQL.AST
{
	public enum PropertyRefKind
	{
		ConceptualProperty,
		ComputedExpression,
		StorageColumn,
		NavigationProperty,
		SubQuery
	}
}
