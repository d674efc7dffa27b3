/*
 * Provides extension helpers on entity types: two flag tests, and a search for a path from one
 * entity type to a filter entity. HasEntityPathToFilterEntity first tries a navigation property
 * whose relationship lists the target in its global filtering, looking up the base types for one.
 * Failing that, it steps along the host relationship. Each step appends a fragment to the caller's
 * list and recurses back into HasEntityPathToFilterEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
    public static class EntityTypeExtensions
    {
        public static bool ShouldBeExpanded(this IEntityType entityType) => entityType.IsAbstract || entityType.Federate;

        public static bool IsAbstractWithFinalProperties(this IEntityType entityType) =>
            entityType.IsAbstract && entityType.Properties.Any(p => p.IsFinal);

        /// <summary>
        /// Entities match by full name, compared case-insensitively. On true, pathFragments holds
        /// one entry per step in travel order, each pairing the property followed with the entity
        /// it left from. Fragments added while following the host chain stay in the list even when
        /// the search returns false.
        /// </summary>
        public static bool HasEntityPathToFilterEntity(this IEntityType hostedEntity, IEntityType hostEntity,
            IList<(string FragmentName, IEntityType EntityType)> pathFragments)
        {
            if (StringComparer.OrdinalIgnoreCase.Equals(hostedEntity.FullName, hostEntity.FullName))
            {
                return true;
            }

            // The global-filtering route is tried first, and the hosting chain only when that
            // fails. Fragments added by a failed global-filtering branch are removed.
            var fragmentCount = pathFragments.Count;
            if (IsGlobalFilteringFound(hostedEntity, hostEntity, pathFragments))
            {
                return true;
            }

            while (pathFragments.Count > fragmentCount)
            {
                pathFragments.RemoveAt(pathFragments.Count - 1);
            }

            return IsEntityHostedBy(hostedEntity, hostEntity, pathFragments);
        }

        private static bool IsGlobalFilteringFound(IEntityType hostedEntity, IEntityType hostEntity,
            IList<(string FragmentName, IEntityType EntityType)> pathFragments)
        {
            if (hostedEntity == null)
            {
                return false;
            }

            // An entity with no navigation properties, or with none that qualifies, defers to its
            // base type. Reaching a null base ends this branch with false.
            if (!hostedEntity.HasNavigationProperties)
            {
                return IsGlobalFilteringFound(hostedEntity.BaseType, hostEntity, pathFragments);
            }

            // A property qualifies only if its relationship starts at this exact type and lists
            // hostEntity in GlobalFiltering. The first such property is used.
            var navProperty = hostedEntity.NavigationProperties.FirstOrDefault(p =>
                p.Relationship.Source.EntityType == hostedEntity && p.Relationship.GlobalFiltering.Contains(hostEntity));

            if (navProperty == null)
            {
                return IsGlobalFilteringFound(hostedEntity.BaseType, hostEntity, pathFragments);
            }

            pathFragments.Add((navProperty.Identity, hostedEntity));

            return HasEntityPathToFilterEntity(navProperty.TargetEntityType, hostEntity, pathFragments);
        }

        private static bool IsEntityHostedBy(IEntityType hostedEntity, IEntityType hostEntity,
            IList<(string FragmentName, IEntityType EntityType)> pathFragments)
        {
            if (hostedEntity.HostRelationship == null)
            {
                return false;
            }

            pathFragments.Add((hostedEntity.HostRelationship.Target.PropertyName, hostedEntity));

            return HasEntityPathToFilterEntity(hostedEntity.HostRelationship.Source.EntityType, hostEntity, pathFragments);
        }
    }
}
