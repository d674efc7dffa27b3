/*
 * Builds the plan that runs a query in one passthrough step: a projection over the original select
 * list whose only child is a PassThroughScanOp holding the statement sent to the provider.
 * Computed columns use the direct and function mappings that PassthroughQueryNormalizer recorded
 * in the processing state, so normalization must run first on the same state. The return clause is
 * visited only to capture its XML format for the plan.
 */
namespace ValteMex.Data.Query.LogicalQueryPlan
{
    using System;
    using System.Linq;
    using System.Collections.Generic;

    using ValteMex.Data.SWQL.AST;
    using ValteMex.Data.Query.Processor;

    /// <summary>
    /// Generates passthrough query plan by replacing the logical query plan operators and decorations by a
    /// passthrough operator and appropriate projections.
    /// </summary>
    internal sealed class PassThroughQueryPlanGenerator : DefaultSwqlExpressionVisitorOfT<Node>
    {
        private IDataProvider provider;
        private SelectStatement passthroughStatement;
        private PreProcessorState statementProcessingState;
        /// <summary>
        /// Set only when a return clause is visited; otherwise it keeps the enum's default value.
        /// </summary>
        private ValteMex.Data.SWQL.XmlReturnFormat returnFormat;

        private PassThroughQueryPlanGenerator(IDataProvider provider, SelectStatement passthroughStatement, PreProcessorState statementProcessingState)
        {
            this.provider = provider;
            this.passthroughStatement = passthroughStatement;
            this.statementProcessingState = statementProcessingState;
        }

        internal static QueryPlan GenerateQueryPlan(SelectStatement selectStatement, SelectStatement passthroughStatement, IDataProvider provider, PreProcessorState statementProcessingState)
        {
            if (selectStatement == null)
            {
                throw new ArgumentNullException("selectStatement");
            }

            if (passthroughStatement == null)
            {
                throw new ArgumentNullException("passthroughStatement");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            if (statementProcessingState == null)
            {
                throw new ArgumentNullException("statementProcessingState");
            }

            var visitor = new PassThroughQueryPlanGenerator(provider, passthroughStatement, statementProcessingState);
            // C# evaluates arguments left to right, so the visit, which may set returnFormat,
            // finishes before the field is read; the plan is marked not to be optimized.
            return new QueryPlan(selectStatement.Accept(visitor), shouldBeOptimized: false, returnFormat: visitor.returnFormat);
        }

        internal override Node Visit(SelectStatement statement)
        {
            Node root = statement.SelectClause.Accept(this);
            // The scan exposes the properties selected by the passthrough statement, not by the
            // original one.
            var columnsReferenced = passthroughStatement.SelectClause.Columns.Select(columnExpr => columnExpr.PropertyRef).ToArray();
            Node passthroughNode = new Node(new PassThroughScanOp(passthroughStatement, provider, columnsReferenced));
            root.AddChild(passthroughNode);
            if (statement.Return != null)
            {
                // The result is discarded; this visit only records the format.
                statement.Return.Accept(this);
            }

            return root;
        }

        internal override Node Visit(SelectClause select)
        {
            // One output per select column, in select-list order, so output positions match the
            // original query.
            var varRefs = new List<VarRef>(select.Columns.Count);
            foreach (var column in select.Columns)
            {
                switch (column.PropertyRef.Kind)
                {
                    case PropertyRefKind.StorageColumn:                    
                    case PropertyRefKind.SubQuery:
                        // We don't need to output subentity keys since our projections are pass-through.
                        ColumnVarRef varRef = VarRefFactory.MakeColumnVarRef(column.PropertyRef);
                        varRef.XmlPath = column.XmlPath;
                        varRefs.Add(varRef);
                        break;

                    case PropertyRefKind.ComputedExpression:
                        SwqlExpression expression;
                        // DirectMapping is checked before FunctionMapping; a value the provider
                        // already computed is read back through the column's alias.
                        if (statementProcessingState.PassThroughQueryState.DirectMapping.Contains(column.PropertyRef))
                        {
                            expression = new EntityExpression(
                                new QualifiedName(column.Alias),
                                null,
                                column.ResultType,
                                null,
                                column.PropertyRef,
                                null);
                        }
                        else if (statementProcessingState.PassThroughQueryState.FunctionMapping.ContainsKey(column.PropertyRef))
                        {
                            // Example: for a computed column F(x) AS n where F is not passthrough,
                            // the normalizer sends x AS n to the provider and records F(n) here,
                            // so F is applied to the returned value.
                            expression = statementProcessingState.PassThroughQueryState.FunctionMapping[column.PropertyRef];
                        }
                        else
                        {
                            // Neither mapping holds this column, so its original expression is
                            // kept.
                            expression = column.Expression;
                        }

                        ComputedVarRef computedVarRef = VarRefFactory.MakeComputedVarRef(column.PropertyRef, expression);
                        computedVarRef.XmlPath = column.XmlPath;
                        varRefs.Add(computedVarRef);
                        break;

                    case PropertyRefKind.ConceptualProperty:
                        // This is a conceptual key from the parent expansion so make sure we output it but not as a column.
                        ColumnVarRef keyVarRef = VarRefFactory.MakeColumnVarRef(column.PropertyRef);
                        keyVarRef.XmlPath = column.XmlPath;
                        varRefs.Add(keyVarRef);
                        break;

                    default:
                        // Any other property kind stops plan generation.
                        throw new ParserException(string.Format("Not expecting expression {0} for column {1}", column.PropertyRef.Kind, column.ToString()));
                }
            }

            return new Node(new ProjectionOp(varRefs));            
        }

        internal override Node Visit(XmlReturnClause xmlReturn)
        {
            this.returnFormat = xmlReturn.Format;
            return base.Visit(xmlReturn);
        }
    }
}
