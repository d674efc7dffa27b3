using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;

using System.Collections.Generic;

namespace ValteMex.Data.Query.Processor
{
    /// <summary>
    /// Inlines previously constructed storage-level computed properties (i.e. properties that are computed at 
    /// the storage level by substituting the underlying base-storage property with a constant -- see
    /// <see cref="StorageToLocalPropertyExpandingDuplicator"/> for substitution) into the expression body in which they
    /// are being referenced.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This expander is meant to run *after* expressions referencing logical computed properties have already been expanded,
    /// since the storage level computed properties form the leaf nodes of a chain of computed property references. This
    /// way, the inlining performed by this expander is simpler as we can focus on one level at a time.
    /// </para>
    /// See <see cref="StorageToLocalPropertyExpandingDuplicator"/> for substitution notes.
    /// </remarks>
    internal class StorageComputedPropertyExpander : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Numeric constant types that are turned into string constants when they end up as sort
        /// keys.
        /// </summary>
        private static readonly HashSet<ValueType> NumericTypes = new HashSet<ValueType>{ValueType.Int, ValueType.Long, ValueType.Float, ValueType.Double};

        /// <summary>
        /// One wrapper per original PropertyRef, so every column and entity expression that points
        /// to the same property is rewired to the same wrapper.
        /// </summary>
        private readonly Dictionary<PropertyRef, StoragePropertyRefWrapper> propertyRefRemap = new Dictionary<PropertyRef, StoragePropertyRefWrapper>();

        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement statement, PreProcessorState state)
        {
            return (SelectStatement)statement.Accept<SwqlExpression>(this);
        }

        internal override SwqlExpression Visit(ColumnExpression column)
        {
            var newExpression = column.Expression.Accept<SwqlExpression>(this);

            // A changed reference means something below the column was inlined; only then is the
            // column rebuilt with a wrapped property ref. Unchanged columns are returned as they
            // are.
            if (!ReferenceEquals(newExpression, column.Expression))
            {
                StoragePropertyRefWrapper wrapper;

                if (!propertyRefRemap.TryGetValue(column.PropertyRef, out wrapper))
                {
                    wrapper = new StoragePropertyRefWrapper(column.PropertyRef, column.PropertyRef.Alias) { Alias = column.PropertyRef.Alias };

                    propertyRefRemap.Add(column.PropertyRef, wrapper);
                }

                return new ColumnExpression(newExpression, column.Alias, wrapper, column.XmlPath, column.ResultType, column.ProcessingState);
            }

            return column;
        }

        internal override SwqlExpression Visit(OrderByColumn sortColumn)
        {
            var newSortColumn = (OrderByColumn)base.Visit(sortColumn);

            if (!ReferenceEquals(newSortColumn, sortColumn))
            {
                var constant = newSortColumn.Expression as IConstantExpression;

                // A sort key that became a numeric constant is re-made as a string constant with
                // the same value. Other constant types and non-constant keys are left as
                // duplicated.
                if (constant != null && NumericTypes.Contains(constant.Type))
                {
                    return new OrderByColumn(ConstantExpression.Make(ValueType.String, constant.Value, TypeInformation.String), sortColumn.SortDirection);
                }
            }

            return newSortColumn;
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            var propertyRef = entityExpression.PropertyRef as StoragePropertyRef;

            if (propertyRef != null)
            {
                // Remove any references to underlying parent entity. The parent entity probably didn't have the property
                // available when the property was defined, so remove the reference to it now that it's been computed into
                // a constant.
                if (string.Equals(propertyRef.Parent.Alias, entityExpression.Entity, System.StringComparison.OrdinalIgnoreCase))
                {
                    var constant = propertyRef.Property.Expression as IConstantExpression;

                    if (constant != null)
                    {
                        // The constant takes the conceptual property type, not the storage
                        // constant's own type.
                        return ConstantExpression.Make(propertyRef.ConceptualPropertyType.GetValueType(), constant.Value, propertyRef.ConceptualPropertyType);
                    }
                }

                StoragePropertyRefWrapper newRef;

                // Expressions that were not inlined still get the shared wrapper if their column
                // was rewired earlier in the visit.
                if (propertyRefRemap.TryGetValue(propertyRef, out newRef))
                {
                    entityExpression = new EntityExpression(entityExpression, newPropertyRef: newRef);
                }
            }

            return entityExpression;
        }
    }
}
