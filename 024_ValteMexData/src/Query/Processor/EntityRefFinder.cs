/*
 * Walks an expression tree and collects the parent entity reference of each entity expression it
 * visits.
 */
using System.Collections.Generic;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
	internal class EntityRefFinder : DefaultSwqlExpressionVisitor
	{
		/// <summary>
		/// Finds all the entity references in a give scope.
		/// </summary>
		internal static List<EntityRef> FindEntityRefs(SwqlExpression scope)
		{
			var entityRefFinder = new EntityRefFinder();
			scope.Accept(entityRefFinder);
			return entityRefFinder.found;
		}

		readonly List<EntityRef> found = new List<EntityRef>();

		internal override void Visit(EntityExpression entity)
		{
			// Each reference is kept once, in first-seen order, using EntityRef equality.
			if (!found.Contains(entity.PropertyRef.Parent))
				found.Add(entity.PropertyRef.Parent);
		}
	}
}
