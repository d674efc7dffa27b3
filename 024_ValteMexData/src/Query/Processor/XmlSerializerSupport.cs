/*
 * Rewrites a SELECT returned as XML AUTO in two ways. The keys of every entity whose properties
 * are selected are added under generated XmlKey aliases, and a statement and its UNION members are
 * padded with NULL columns to the same column count. Column and source visits record the entity
 * refs and key properties already selected, and the select-clause visit then appends any missing
 * keys. Subqueries outside WHERE clauses are handled by a fresh instance with the state registered
 * under their tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using QualifiedName = ValteMex.Data.SWQL.AST.QualifiedName;

namespace ValteMex.Data.Query.Processor
{
    internal sealed class XmlSerializerSupport : ParseTreeDuplicator, IPreProcessorStep
    {
        /// <summary>
        /// Entity refs gathered from FROM sources and from the parents of selected properties; the
        /// select-clause pass adds key columns for these.
        /// </summary>
        private readonly HashSet<EntityRef> entities = new HashSet<EntityRef>();
        /// <summary>
        /// Key properties already in the select list, stored as original properties. The
        /// select-clause pass removes each one it finds, so no second column is added for it.
        /// </summary>
        private readonly HashSet<IProperty> keys = new HashSet<IProperty>();
        private PreProcessorState state;
        /// <summary>
        /// True only while a column expression is visited, so only entity expressions in the select
        /// list record entities and keys.
        /// </summary>
        private bool inColumnExpression;
        /// <summary>
        /// Set by the first SELECT this instance visits, so any later SELECT outside a WHERE clause
        /// is treated as a subquery.
        /// </summary>
        private bool processingSelect;

        /// <summary>
        /// In XmlAuto, SelectValues are being added in selecting columns which is breaking the statistics query.
        /// As per the SELECT query context SelectValues will not be entertained in the wherecaluse.
        /// </summary>
        private bool inWhereClause;
        internal override SwqlExpression Visit(WhereClause whereClause)
        {
            this.inWhereClause = true;
            var visitWhereClause = base.Visit(whereClause);
            this.inWhereClause = false;
            return visitWhereClause;
        }

        public XmlSerializerSupport()
        {
        }

        public void CheckPreConditions(SelectStatement processedStatement)
        {
        }

        public SelectStatement Process(SelectStatement select, PreProcessorState preProcessorState)
        {
            if (select == null) throw new ArgumentNullException("select");
            if (preProcessorState == null) throw new ArgumentNullException("preProcessorState");

            this.state = preProcessorState;

            // Should return only if it is not Xml based query or it is base query or root query.
            if ((string.IsNullOrEmpty(state.SelectStatementTag) &&
                (@select.Return == null ||
                @select.Return.ExpressionKind != ExpressionKind.ReturnXml ||
                ((XmlReturnClause) @select.Return).Format != XmlReturnFormat.Auto)) || select.Withs.Contains(new WithSchemaOnlyClause()))
            {
                // A statement with a WithSchemaOnlyClause is found through Contains with a new
                // instance, so the match depends on that clause's equality.
                return select;
            }

            var retval = (SelectStatement)select.Accept(this);
            // Padding runs only when the walk produced a new statement object; an unchanged tree
            // is returned as it is.
            if (!ReferenceEquals(retval, select))
            {
                retval = PadColumns(retval, state);
            }

            return retval;
        }

        /// <summary>
        /// Entry point for subqueries: sets the state and walks the statement with no tag test and
        /// no padding. The enclosing source visit pads a FROM subquery.
        /// </summary>
        private SelectStatement ProcessInternal(SelectStatement select, PreProcessorState preProcessorState)
        {
            this.state = preProcessorState;
            return (SelectStatement)select.Accept(this);
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // A nested SELECT outside a WHERE clause goes to a separate instance. A SELECT inside
            // a WHERE clause stays with this instance and its collected sets.
            if (this.processingSelect && !this.inWhereClause)
            {
                return this.HandleSubQuery(statement);
            }

            this.processingSelect = true;
            try
            {
                return base.Visit(statement);
            }
            finally
            {
                this.processingSelect = false;
            }
        }

        public void CheckPostConditions(SelectStatement processedStatement)
        {
        }

        internal override SwqlExpression Visit(SourceExpression from)
        {
            var newFrom = (SourceExpression)base.Visit(from);
            this.entities.Add(newFrom.EntityRef);

            // A rewritten subquery in FROM is padded using its own state, found in SubQueries by
            // the subquery's tag.
            if (newFrom.Expression.ExpressionKind == ExpressionKind.Select && !ReferenceEquals(newFrom, from))
            {
                var select = newFrom.Expression as SelectStatement;
                newFrom = new SourceExpression(PadColumns(select, state.SubQueries[select.Tag]), newFrom.Alias, newFrom.Arguments, newFrom.BaseEntityExpansionRequired, newFrom.EntityRef);
            }

            return newFrom;
        }

        internal override SwqlExpression Visit(SelectClause select)
        {
            // Select clauses under a WHERE clause are returned untouched, so no XmlKey columns are
            // added to them.
            if (this.inWhereClause)
            {
                return select;
            }

            // The base visit walks the columns and fills entities and keys before the missing keys
            // are worked out below.
            var clone = (SelectClause)base.Visit(select);
            // Subquery entity refs, and refs whose alias equals some subquery state's root entity
            // alias, are left to that subquery's own pass.
            var filteredEntities = from e in this.entities
                                   where !(e is SubqueryEntityRef) && !IsDefinedInSubquery(e.Alias)
                                   select e;
            foreach (var entityRef in filteredEntities)
            {
                foreach (var key in entityRef.Entity.GetAllKeys())
                {
                    // A key already selected is removed from the set and skipped, and so is a
                    // computed key. Removing the entry means it counts for one entity ref only.
                    if (!this.keys.Remove(key.Property) && key.Property.Expression == null)
                    {
                        string alias = state.GenerateInternalAlias("XmlKey");
                        PropertyRef propertyRef;
                        // An existing property ref for the key is reused. Otherwise a new one is
                        // registered on the entity ref, with the generated alias as both its alias
                        // and output name.
                        if (!entityRef.PropertyRefs.TryGetValue(key.Property.Name, out propertyRef))
                        {
                            propertyRef = new PropertyRef(entityRef, key.Property, key.Property.Name);
                            propertyRef.OutputName = propertyRef.Alias = alias;
                            entityRef.PropertyRefs.Add(key.Property.Name, propertyRef);
                        }

                        // The column is added only if no entity column already selects a property
                        // ref with the same identity.
                        if (!clone.Columns.Any(column => column.Expression.ExpressionKind == ExpressionKind.Entity && column.PropertyRef.Identity.Equals(propertyRef.Identity)))
                        {
                            var newColumn = new ColumnExpression(new EntityExpression(new QualifiedName(entityRef.Alias, key.Property.Name), null, default(TypeInformation), null, propertyRef, null), alias, null, null, default(TypeInformation), null);
                            clone = new SelectClause(
                                clone.Top,
                                clone.Distinct,
                                clone.Columns.Concat(new[] { newColumn }));
                        }
                    }
                }
            }

            return clone;
        }

        private static IEnumerable<SelectClause> EnumerateSelectClauses(SelectStatement source)
        {
            yield return source.SelectClause;
            foreach (var union in source.Unions)
            {
                yield return union.Select.SelectClause;
            }
        }

        private static SelectStatement PadColumns(SelectStatement source, PreProcessorState state)
        {
            // The target width is that of the widest select clause among the statement and its
            // unions; with 3 columns and a 5-column union, the main select gets 2 NULL columns.
            var max = EnumerateSelectClauses(source).Max(s => s.Columns.Count);
            var clone = PadColumns(state.RootEntity, source.SelectClause, max, state);

            var unions = new List<UnionClause>(source.Unions.Count);
            foreach (var union in source.Unions)
            {
                // Each union member is padded with the state registered under its tag, so its
                // aliases and property refs are attached to that member's root entity.
                var unionState = state.SubQueries[union.Select.Tag];
                var unionClone = PadColumns(unionState.RootEntity, union.Select.SelectClause, max, unionState);
                unions.Add(new UnionClause(
                    new SelectStatement(union.Select, newSelectClause: unionClone),
                    union.IsDistinct));
            }

            return new SelectStatement(
                clone,
                source.FromClause,
                source.WhereClause,
                source.GroupBy,
                source.OrderBy,
                unions,
                source.Withs,
                source.Return,
                source.Tag,
                source.ResultType);
        }

        private static SelectClause PadColumns(EntityRef source, SelectClause clone, int count, PreProcessorState state)
        {
            // Adds columns until the clause reaches count, and adds none if it is already that
            // wide.
            for (int i = clone.Columns.Count; i < count; i++)
            {
                string alias = state.GenerateInternalAlias("XmlKey");
                var nullExpr = ConstantExpression.Make(SWQL.ValueType.NULL, null);
                // The property ref is registered in the root entity's ComputedPropertyRefs under
                // the column alias, which ties the NULL column to that entity.
                var nullPropertyRef = new ComputedPropertyRef(alias) { OutputName = alias, Parent = source };
                var newColumn = new ColumnExpression(nullExpr, alias, nullPropertyRef, null, nullExpr.ResultType, null);
                clone = clone.AddColumn(newColumn);
                source.ComputedPropertyRefs.Add(newColumn.Alias, nullPropertyRef);
            }

            return clone;
        }

        /// <summary>
        /// Handles sub queries to  XmlSerializerSupport Recursively.
        /// Which is used to fill subqueries with NULL columns.
        /// </summary>
        /// <param name="select">Select Statement to generate Serializer support for.</param>
        /// <returns>Select statement with  XmlSerializerSupport.</returns>
        private SelectStatement HandleSubQuery(SelectStatement select)
        {
            PreProcessorState subQueryPreProcessorState = state.SubQueries[select.Tag];
            // A fresh instance keeps the subquery's entity and key sets separate from those of the
            // enclosing statement.
            XmlSerializerSupport subQuerySupport = new XmlSerializerSupport();
            return subQuerySupport.ProcessInternal(select, subQueryPreProcessorState);
        }

        internal override SwqlExpression Visit(ColumnExpression column)
        {
            this.inColumnExpression = true;
            try
            {
                return base.Visit(column);
            }
            finally
            {
                this.inColumnExpression = false;
            }
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            var newEntityExpression = (EntityExpression)base.Visit(entityExpression);
            if (this.inColumnExpression)
            {
                // An entity expression without a PropertyRef is returned without recording
                // anything.
                if (newEntityExpression.PropertyRef == null)
                {
                    return newEntityExpression;
                }

                this.entities.Add(newEntityExpression.PropertyRef.Parent);
                var property = newEntityExpression.PropertyRef.Property;
                if (property != null && property.IsKey)
                {
                    // An inherited key is stored as its original property, which is the form
                    // compared with key.Property when missing keys are searched.
                    property = (property is InheritedProperty) ? (property as InheritedProperty).OriginalProperty : property;

                    this.keys.Add(property);
                }
            }

            return newEntityExpression;
        }

        /// <summary>
        /// Scans every subquery state and compares the alias with each non-null root entity alias.
        /// </summary>
        private bool IsDefinedInSubquery(string alias)
        {
            foreach (var p in state.SubQueries)
            {
                if (p.Value.RootEntity != null && p.Value.RootEntity.Alias == alias)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
