using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL.AST;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// The job of this class is to move <see cref="EntityRef"/>s into a subquery, by
    /// creating a <see cref="SubqueryEntityRef"/>.  The class makes sure all the
    /// reference are valid.
    /// </summary>
    internal class SubQueryTransformer
    {
        public PreProcessorState State { get; }

        public Dictionary<PropertyRef, RemapInfo> PropertyRefRemap { get; } = new Dictionary<PropertyRef, RemapInfo>();

        public SubQueryTransformer(PreProcessorState state)
        {
            State = state;
        }

        public SelectStatement CreateSubquery(SourceExpression originalSource, EntityRef entityRef, out SubqueryEntityRef newSubqueryEntityRef, out PreProcessorState subqueryState)
        {
            // The new subquery and its state share this internal alias, so the state can be found
            // by the statement's tag.
            var alias = State.GenerateInternalAlias(string.Empty);
            var newState = State.MakeSubQueryState(alias, linkOuterQuery: true);

            // we set the root entity, because ast builder will get confused when there are subqueries.
            subqueryState = newState;
            subqueryState.RootEntity = State.RootEntity;

            var newSourceAlias = subqueryState.MakeStorageAlias();
            StorageReference reference;
            // Storage for the moved source now belongs to the subquery state; leaving it in the
            // outer state would register the alias twice.
            if (State.Storage.TryGetValue(originalSource.Alias, out reference))
            {
                subqueryState.Storage.Add(originalSource.Alias, reference);
                State.Storage.Remove(originalSource.Alias);
            }

            // Move subquery state if originalSource contains one.
            var selectStatement = originalSource.Expression as SelectStatement;
            PreProcessorState originalSourceState;
            // A nested select moved into the new subquery takes its state along, keyed by the same
            // tag.
            if (selectStatement != null && State.SubQueries.TryGetValue(selectStatement.Tag, out originalSourceState))
            {
                State.SubQueries.Remove(selectStatement.Tag);

                subqueryState.SubQueries.Add(selectStatement.Tag, originalSourceState);
            }

            // create an entityRef with no navigation properties.  Navigation properties will be added
            // by the rest of the ast processors.
            var subqueryEntityRef = new SubqueryEntityRef(newSourceAlias, entityRef, new Dictionary<string, PropertyRef>(),
                                                          new Dictionary<string, NavigationPropertyRef>());
            // From here on the outer query's root entity is the subquery entity, not the original
            // one.
            State.RootEntity = subqueryEntityRef;

            // create a subquery with storage property refs
            var subquery = new SelectStatement(
                new SelectClause(GetPropertyRefs(entityRef).Select(columnRef =>
                {
                    var columnExpression = CreateSubqueryColumnExpression(columnRef, newState.MakeColumnAlias());
                    var subqueryPropertyRef = new SubQueryPropertyRef(columnExpression.Alias, columnExpression.PropertyRef, subqueryEntityRef);

                    subqueryEntityRef.PropertyRefs.Add(columnExpression.Alias, subqueryPropertyRef);

                    // Each original property ref maps to the new table alias and column alias; Add
                    // throws if an entity yields the same property ref twice.
                    PropertyRefRemap.Add(columnExpression.PropertyRef, new RemapInfo
                    {
                        ColumnAlias = columnExpression.Alias,
                        PropertyRef = columnRef,
                        TableAlias = newSourceAlias,
                    });

                    return columnExpression;
                })),
                new FromClause(new[] { originalSource }), null, null, null, null, null, null, alias);

            newSubqueryEntityRef = subqueryEntityRef;

            return subquery;
        }

        private static ColumnExpression CreateSubqueryColumnExpression(PropertyRef columnRef, string alias)
        {
            return new ColumnExpression(
                new EntityExpression(new QualifiedName(columnRef.Parent.Alias), columnRef.Property.Name, columnRef.Type, null, columnRef),
                alias, columnRef, null, columnRef.Type);
        }

        private IEnumerable<PropertyRef> GetPropertyRefs(EntityRef entityRef)
        {
            // Storage entities expose their columns; other entities expose their property refs.
            if (!entityRef.IsStorage)
            {
                return entityRef.PropertyRefs.Values;
            }

            return entityRef.Columns;
        }

        public SwqlExpression Visit(EntityExpression entityExpression)
        {
            if (entityExpression.PropertyRef == null)
            {
                return entityExpression;
            }

            // Passing use case is: A.B = $C (C is computed). A is Orion.Nodes B is Subquery. Then $C is computed reference.
            // We need to first unwrap subqueryreferenceref and then unwrap computedreferenceref.
            var propertyRef = entityExpression.PropertyRef.Kind == PropertyRefKind.SubQuery ? ((SubQueryPropertyRef)entityExpression.PropertyRef).TargetPropertyRef : entityExpression.PropertyRef;
            RemapInfo remapInfo;
            if (entityExpression.PropertyRef == null || !PropertyRefRemap.TryGetValue(propertyRef, out remapInfo))
            {
                return entityExpression;
            }

            return new EntityExpression(new QualifiedName(remapInfo.TableAlias), remapInfo.ColumnAlias,
                                        entityExpression.ResultType, entityExpression.ProcessingState, remapInfo.PropertyRef,
                                        entityExpression.NavigationPropertyRef);
        }

        public class RemapInfo
        {
            public string TableAlias;
            public PropertyRef PropertyRef;
            public string ColumnAlias;
        }
    }
}
