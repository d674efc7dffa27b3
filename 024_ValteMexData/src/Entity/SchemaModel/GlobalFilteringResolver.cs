/*
 * Checks the globalFiltering settings on relationships in a schema and reports problems through
 * the context instead of throwing. Resolve runs two passes over every entity. Each pass looks only
 * at navigation properties whose relationship has that entity as its source. The first pass
 * reports an error when one target entity is listed by more than one such relationship. The second
 * pass reports a warning when the entity has no path to a listed target. Both passes only read the
 * schema and only write errors to the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal static class GlobalFilteringResolver
    {
        private static readonly Log Log = new Log();

        public static void Resolve(Schema schema, ContextBase context)
        {
            GlobalFilteringMultiplePathValidation(schema, context);
            GlobalFilteringPathExistsValidation(schema, context);
        }

        private static void GlobalFilteringMultiplePathValidation(Schema schema, ContextBase context)
        {
            foreach (var entity in schema.Entities)
            {
                // Each listed target is paired with the relationship that lists it, then grouped
                // by target, so a group with more than one relationship means the target is
                // claimed twice. A null NavigationProperties is treated as empty.
                var globalFilteringRelationshipsGrouped = from p in entity.NavigationProperties ?? Enumerable.Empty<NavigationProperty>()
                    where p.Relationship.Source.EntityType == entity
                    from e in p.Relationship.GlobalFiltering.Select(e => (e, p.Relationship))
                    group e.Relationship by e.e;

                foreach (var item in globalFilteringRelationshipsGrouped)
                {
                    var globalFilters = item.ToList();
                    // A group always has at least one entry, so this fires only on repeats. For
                    // example, target A listed by both R1 and R2 gives one group of two and one
                    // error naming R1 and R2.
                    if (globalFilters.Count != 1)
                    {
                        context.AddError(ErrorCode.InvalidMultiplicity, SchemaErrorSeverity.Error,
                            $"Multiple definitions of target entity '{item.Key.FullName}' found in 'globalFiltering' attribute. Affected relationships:{Environment.NewLine}{string.Join(Environment.NewLine, globalFilters.Select(r => r.Name))}");
                    }
                }
            }
        }

        private static void GlobalFilteringPathExistsValidation(Schema schema, ContextBase context)
        {
            foreach (var entity in schema.Entities)
            {
                var globalFilteringRelationships = from p in entity.NavigationProperties ?? Enumerable.Empty<NavigationProperty>()
                    where p.Relationship.Source.EntityType == entity
                    from e in p.Relationship.GlobalFiltering.Select(e => e)
                    select e;

                foreach (var targetGlobalFilter in globalFilteringRelationships)
                {
                    // Each target check starts with a new empty list, so nothing carries over
                    // between targets. A missing path is only a warning, while a duplicate target
                    // above is an error.
                    if (!entity.HasEntityPathToFilterEntity(targetGlobalFilter, new List<(string, IEntityType)>()))
                    {
                        context.AddError(ErrorCode.InvalidDefinition, SchemaErrorSeverity.Warning,
                            $"There is no path from entity '{entity.FullName}' to target entity '{targetGlobalFilter.FullName}' specified in 'globalFiltering' attribute.");
                    }
                }
            }
        }
    }
}
