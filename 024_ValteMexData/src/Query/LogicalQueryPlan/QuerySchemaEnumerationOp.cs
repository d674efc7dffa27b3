/*
 * Describes the columns of a select statement as rows of a fixed six-column result: Index, Name,
 * Alias, Type, DataType and Entity. The constructor builds one SchemaInfo per select column, in
 * column order. Each column starts with its output alias, a kind string and its CLR type name.
 * When the column traces back to a real property, the entry also gets that property's name and
 * parent entity. The Accept overloads hand the op to an OpVisitor after checking their arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.SWQL.AST;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.LogicalQueryPlan
{
    internal class QuerySchemaEnumerationOp : Op
    {
        private readonly List<SchemaInfo> infos;

        public IEnumerable<SchemaInfo> SchemaInfos
        {
            get { return this.infos; }
        }

        public QuerySchemaEnumerationOp( SelectStatement selectStatement)
        {
            // These outputs never depend on the query; only the SchemaInfos list changes from one
            // statement to another.
            this.Outputs.AddRange(new[]
                {
                    MakeVarRef("Index", ValueType.Int),
                    MakeVarRef("Name", ValueType.String),
                    MakeVarRef("Alias", ValueType.String),
                    MakeVarRef("Type", ValueType.String),
                    MakeVarRef("DataType", ValueType.String),
                    MakeVarRef("Entity", ValueType.String),
                });

            this.infos = new List<SchemaInfo>(selectStatement.SelectClause.Columns.Count);

            for (int i = 0; i < selectStatement.SelectClause.Columns.Count; i++)
            {
                ColumnExpression columnExpression = selectStatement.SelectClause.Columns[i];

                // Index is the column's position in the select list, so the first column gets 0.
                // Type comes from the property ref kind, so ComputedExpression and SubQuery
                // columns start as "computed".
                SchemaInfo info =
                    new SchemaInfo
                    {
                        index = i,
                        alias = columnExpression.PropertyRef.OutputName,
                        type = GetTypeString(columnExpression.PropertyRef.Kind),
                        dataType = columnExpression.PropertyRef.ConceptualPropertyType.ClrType.FullName
                    };

                // Follows chains of subquery refs to the innermost target, so a column passed
                // through two nested subqueries reports the property it came from.
                PropertyRef originalPropertyRef = columnExpression.PropertyRef;
                while (originalPropertyRef is SubQueryPropertyRef)
                {
                    originalPropertyRef = ((SubQueryPropertyRef) originalPropertyRef).TargetPropertyRef;
                }

                IProperty property = originalPropertyRef.Property;
                // A resolved property overrides Type to "property", even for a subquery column
                // first marked "computed". With no property, name and entity stay null.
                if (property != null)
                {
                    info.name = property.FullName;
                    info.entity = property.Parent.FullName;
                    info.type = "property";
                }

                this.infos.Add(info);
            }
        }

        private static string GetTypeString(PropertyRefKind kind)
        {
            switch (kind)
            {
                case PropertyRefKind.ConceptualProperty:
                case PropertyRefKind.StorageColumn:
                case PropertyRefKind.NavigationProperty:
                    return "property";

                case PropertyRefKind.ComputedExpression:
                case PropertyRefKind.SubQuery:
                    return "computed";

                default:
                    // Any other kind makes the constructor throw, so no schema is built for the
                    // whole statement.
                    throw new ArgumentOutOfRangeException("kind");
            }
        }

        /// <summary>
        /// Each output is a computed var named Output.&lt;name&gt; whose expression is a constant
        /// "0" of the given type, with a parent entity aliased QueryResultFormat.
        /// </summary>
        private static ComputedVarRef MakeVarRef(string name, ValueType type)
        {
            EntityRef entityRef = new EntityRef
                {
                    Alias = "QueryResultFormat",
                };

            PropertyRef propertyRef =
                new ComputedPropertyRef(name)
                    {
                        Parent = entityRef,
                        ConceptualPropertyType = Utility.TypeHelper.GetTypeInformation(type),
                    };

            return VarRefFactory.MakeComputedVarRef(propertyRef, ConstantExpression.Make(type, "0"),
                new Utility.QualifiedName("Output", name), propertyRef.ConceptualPropertyType);
        }

        #region Visitors

        [DebuggerStepThrough]
        internal override void Accept(OpVisitor visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            visitor.Visit(this, node);
        }

        [DebuggerStepThrough]
        internal override T Accept<T>(OpVisitorOfT<T> visitor, Node node)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            return visitor.Visit(this, node);
        }
        #endregion

        /// <summary>
        /// Plain mutable holder for one row of the schema result.
        /// </summary>
        internal class SchemaInfo
        {
            public int index;
            public string name;
            public string alias;
            public string type;
            public string dataType;
            public string entity;
        }
    }
}
