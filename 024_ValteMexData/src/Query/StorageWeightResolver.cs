/*
 * Ranks logical query plan nodes by the likely weight of their output, and reports the cardinality
 * at the far end of relationships between two properties' entity types. Each property reference is
 * unwrapped to the conceptual entity type that owns it, and storage-only properties map to no
 * type. A node's weight is a product of per-type weights, with statistics types counting double,
 * and ties are broken by comparing relationship end cardinalities between the two nodes' type
 * sets. No state is kept between calls; every lookup goes through the schema model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Entity.SchemaModel;
using IPropertyReference = ValteMex.Data.SWQL.IPropertyReference;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query
{
    internal class StorageWeightResolver
    {
        /// <summary>
        /// Shared instance; the class has no fields, so one object serves every caller.
        /// </summary>
        public static readonly StorageWeightResolver Instance = new StorageWeightResolver();

        /// <summary>
        /// Returns the cardinality on the target storage place for a given relationship pair
        /// Example: (Nodes.NodeID, Volumes.NodeID) returns storage cardinality for Nodes and Volumes storage places
        /// </summary>
        public IEnumerable<Cardinality> FindTargetStorageCardinality(IPropertyReference sourcePropertyRef, IPropertyReference targetPropertyRef)
        {
            // Both ends must resolve to conceptual entity types; if either is storage-only or
            // unresolvable, the sequence is empty.
            IEntityType sourceEntityType = GetEntityType(sourcePropertyRef);
            if (sourceEntityType == null)
            {
                yield break;
            }

            IEntityType targetEntityType = GetEntityType(targetPropertyRef);
            if (targetEntityType == null)
            {
                yield break;
            }

            // Each navigation property declared on the source type or its base types gives one
            // cardinality. When the navigation was reached from the relationship's Target end, the
            // far end is the Source, so that end is reported instead.
            foreach (var relationshipInfo in FindRelationships(sourceEntityType, targetEntityType))
            {
                var relationshipEnd = relationshipInfo.InverseDirection ? relationshipInfo.Relationship.Source : relationshipInfo.Relationship.Target;
                yield return relationshipEnd.Cardinality;
            }

            // The schema is then asked for a relationship named after the source type's full name,
            // and only if none exists one named after the target type's. If the first lookup finds
            // a relationship whose ends don't match, nothing more is yielded.
            var schema = GetSchema(sourceEntityType);

            if (schema.GetRelationship(sourceEntityType.FullName, out var reverseRelationship))
            {
                // The target matches an end when it is that end's type or one of its derived
                // types; that end's cardinality is reported and the search stops.
                if (reverseRelationship.Source.EntityType.Equals(targetEntityType) || ((EntityType)reverseRelationship.Source.EntityType).GetDerivedTypes(true).Any(targetEntityType.Equals))
                {
                    yield return reverseRelationship.Source.Cardinality;
                    yield break;
                }

                if (reverseRelationship.Target.EntityType.Equals(targetEntityType) || ((EntityType)reverseRelationship.Target.EntityType).GetDerivedTypes(true).Any(targetEntityType.Equals))
                {
                    yield return reverseRelationship.Target.Cardinality;
                    yield break;
                }
            }
            else if (schema.GetRelationship(targetEntityType.FullName, out reverseRelationship))
            {
                // Here the relationship is named after the target type, so the end matching the
                // source is found and the opposite end's cardinality is returned.
                if (reverseRelationship.Source.EntityType.Equals(sourceEntityType) || ((EntityType)reverseRelationship.Source.EntityType).GetDerivedTypes(true).Any(sourceEntityType.Equals))
                {
                    yield return reverseRelationship.Target.Cardinality;
                    yield break;
                }

                if (reverseRelationship.Target.EntityType.Equals(sourceEntityType) || ((EntityType)reverseRelationship.Target.EntityType).GetDerivedTypes(true).Any(sourceEntityType.Equals))
                {
                    yield return reverseRelationship.Source.Cardinality;
                    yield break;
                }
            }
        }

        /// <summary>
        /// Gives a comparison value: the scaled output weight difference first, then, on a tie, the
        /// agreed relationship cardinality score between the two nodes' type sets.
        /// </summary>
        public int CompareOutputWeights(LogicalQueryPlan.Node node1, LogicalQueryPlan.Node node2)
        {
            var storageTypes1 = GetEntityTypes(node1);
            var storageTypes2 = GetEntityTypes(node2);

            var resolvedWeightDiff = (GetOutputWeight(storageTypes1) - GetOutputWeight(storageTypes2));
            if (resolvedWeightDiff != 0)
            {
                return resolvedWeightDiff;
            }

            return CompareRelationshipCardinality(storageTypes1, storageTypes2);
        }

        public int GetOutputWeight(LogicalQueryPlan.Node node)
        {
            return GetOutputWeight(GetEntityTypes(node));
        }

        #region Private Stuff

        /// <summary>
        /// Starts at 1 and multiplies in each type's weight and a factor of 1.01, then scales by
        /// 1000 and truncates. One statistics type and one plain type give 1*2*1.01 = 2.02, then
        /// 2.02*1*1.01 ≈ 2.0402, so 2040. An empty set gives 1000 and one plain type gives 1010.
        /// </summary>
        private int GetOutputWeight(IEnumerable<IEntityType> entityTypes)
        {
            return (int)(1000 * entityTypes.Select(GetEntityTypeWeight).Aggregate(1.0f, (x, y) => x * y * 1.01f));
        }

        #region Entity Type

        /// <summary>
        /// The set makes a type shared by several outputs count once in the weight; outputs that
        /// resolve to no type are dropped.
        /// </summary>
        private static HashSet<IEntityType> GetEntityTypes(LogicalQueryPlan.Node node)
        {
            return new HashSet<IEntityType>(node.Op.Outputs.Select(output => GetEntityType(output.PropertyRef)).Where(entityType => entityType != null));
        }

        /// <summary>
        /// Subquery wrappers are peeled first, then storage wrappers. A storage reference yields
        /// its conceptual property's entity, and a conceptual reference yields its parent's entity.
        /// Either yields null when that parent is missing or is a storage entity.
        /// </summary>
        private static IEntityType GetEntityType(IPropertyReference propertyRef)
        {
            while (propertyRef is SubQueryPropertyRef subQueryPropertyRef)
            {
                propertyRef = subQueryPropertyRef.TargetPropertyRef;
            }

            while (propertyRef is StoragePropertyRefWrapper storagePropertyRefWrapper)
            {
                propertyRef = storagePropertyRefWrapper.ConceptualPropertyRef;
            }

            if (propertyRef is StoragePropertyRef storagePropertyRef)
            {
                if (storagePropertyRef.ConceptualProperty == null || storagePropertyRef.ConceptualProperty.Parent.IsStorage)
                {
                    return null;
                }

                return storagePropertyRef.ConceptualProperty.Parent.Entity;
            }

            if (propertyRef is PropertyRef conceptualPropertyRef && conceptualPropertyRef.Parent != null)
            {
                if (conceptualPropertyRef.Parent.IsStorage)
                {
                    return null;
                }

                return conceptualPropertyRef.Parent.Entity;
            }

            return null;
        }

        /// <summary>
        /// Types deriving from the schema's System.StatisticsEntity weigh 2 and others 1; if the
        /// schema has no such entity, every type weighs 1.
        /// </summary>
        private static float GetEntityTypeWeight(IEntityType entityType)
        {
            IEntityType statisticsType;

            ((ISchema)entityType.Parent).GetEntity("System.StatisticsEntity", out statisticsType);

            if (statisticsType != null && entityType.IsSubclassOf(statisticsType))
            {
                return 2.0f;
            }

            return 1.0f;
        }

        #endregion

        #region Relationship and Cardinality

        private class RelationshipInfo
        {
            public IRelationship Relationship { get; set; }
            public bool InverseDirection { get; set; }
        }

        /// <summary>
        /// Scores each relationship from the first set to the second as source-end weight minus
        /// target-end weight, negated when inverse, and drops zeros. Only a single agreed score is
        /// returned; no scores, or both 1 and -1, give 0. A ZeroToMany source with a One target
        /// scores 1 - 0 = 1, or -1 if inverse.
        /// </summary>
        private static int CompareRelationshipCardinality(HashSet<IEntityType> entityTypes1, HashSet<IEntityType> entityTypes2)
        {
            var distinctResults = new HashSet<int>(FindRelationships(entityTypes1, entityTypes2).Select(rel => (rel.InverseDirection ? -1 : 1) * CompareRelationshipCardinality(rel.Relationship)).Where(weightDiff => weightDiff != 0));

            if (distinctResults.Count != 1)
            {
                return 0;
            }

            return distinctResults.First();
        }

        /// <summary>
        /// Keeps navigation properties of each source type and its bases whose target type, or a
        /// type derived from it, is in the target set. InverseDirection is true when the navigation
        /// is declared on the relationship's Target end type.
        /// </summary>
        private static IEnumerable<RelationshipInfo> FindRelationships(HashSet<IEntityType> sourceEntityTypes, HashSet<IEntityType> targetEntityTypes)
        {
            return sourceEntityTypes.SelectMany((IEntityType sourceEntityType) => GetBaseTypes(sourceEntityType)
                                                .SelectMany(t => t.NavigationProperties)
                                                .Select(navigationProperty => new { navigationProperty, targetEntityType = navigationProperty.TargetEntityType })
                                                .Where(a => targetEntityTypes.Contains(a.targetEntityType) || a.targetEntityType.GetDerivedTypes(true).Any(targetEntityTypes.Contains))
                                                .Select(a => new RelationshipInfo { Relationship = a.navigationProperty.Relationship, InverseDirection = a.navigationProperty.Parent.Equals(a.navigationProperty.Relationship.Target.EntityType) }));
        }

        private static IEnumerable<RelationshipInfo> FindRelationships(IEntityType sourceEntityType, IEntityType targetEntityType)
        {
            return GetBaseTypes(sourceEntityType)
                .SelectMany(t => t.NavigationProperties)
                .Select(navigationProperty => new { navigationProperty, navTargetEntityType = navigationProperty.TargetEntityType })
                .Where(a => a.navTargetEntityType.Equals(targetEntityType) || a.navTargetEntityType.GetDerivedTypes(true).Any(targetEntityType.Equals))
                .Select(a => new RelationshipInfo { Relationship = a.navigationProperty.Relationship, InverseDirection = a.navigationProperty.Parent.Equals(a.navigationProperty.Relationship.Target.EntityType) });
        }

        /// <summary>
        /// Yields the type itself first, then each base type until the chain ends.
        /// </summary>
        private static IEnumerable<IEntityType> GetBaseTypes(IEntityType entityType)
        {
            while (entityType != null)
            {
                yield return entityType;
                entityType = entityType.BaseType;
            }
        }

        private static int CompareRelationshipCardinality(IRelationship relationship)
        {
            return GetRelationshipEndCardinalityWeight(relationship.Source) - GetRelationshipEndCardinalityWeight(relationship.Target);
        }

        /// <summary>
        /// Single-valued ends weigh 0 and multi-valued ends weigh 1; any other cardinality throws.
        /// </summary>
        private static int GetRelationshipEndCardinalityWeight(IRelationshipEnd relationshipEnd)
        {
            switch (relationshipEnd.Cardinality)
            {
                case Cardinality.ZeroOrOne:
                case Cardinality.One:
                    return 0;
                case Cardinality.ZeroToMany:
                case Cardinality.OneToMany:
                    return 1;
                default:
                    throw new InvalidOperationException($"Cardinality '{relationshipEnd.Cardinality}' not known for weight calculator.");
            }
        }

        #endregion

        /// <summary>
        /// Checks the element itself first, then climbs parents until one is a schema; returns null
        /// when the chain ends without one.
        /// </summary>
        private static ISchema GetSchema(ISchemaElement element)
        {
            ISchema schema = element as ISchema;

            while (schema == null && element != null)
            {
                element = element.Parent;
                schema = element as ISchema;
            }

            return schema;
        }

        #endregion
    }
}
