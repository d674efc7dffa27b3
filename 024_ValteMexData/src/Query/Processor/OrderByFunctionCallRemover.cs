/*
 * Preprocessing step that simplifies ORDER BY keys by removing calls to single-argument functions
 * that the catalog marks monotonic, so the sort uses the argument directly. Process duplicates the
 * statement. Each sort column is stripped, and an unqualified alias or an entity that matches a
 * select-list column is replaced by that column's stripped expression. When the select aggregates
 * or groups, a call is removed only if the entities left over, or the whole argument, match a
 * grouping expression or a select alias by string image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.Swql;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ColumnExpression = ValteMex.Data.SWQL.AST.ColumnExpression;

namespace ValteMex.Data.Query.Processor;

internal class OrderByFunctionCallRemover : ParseTreeDuplicator, IPreProcessorStep
{
    private readonly IDataProviderCatalog catalog;
    private bool processingSelect;
    private SelectStatement currentSelect;
    /// <summary>
    /// Built on the first RemoveFunctionCalls call and reused for every sort column of this select.
    /// It stays null when the select has no aggregate, GROUP BY or HAVING, which turns the grouping
    /// check off.
    /// </summary>
    private HashSet<string> groupingExpressionImages;

    public OrderByFunctionCallRemover(IDataProviderCatalog catalog)
    {
        ArgumentCheck.NotNull(catalog, nameof(catalog));

        this.catalog = catalog;
    }

    public void CheckPostConditions(SelectStatement processedStatement) { }
    public void CheckPreConditions(SelectStatement processedStatement) { }

    public SelectStatement Process(SelectStatement statement, PreProcessorState state)
    {
        ArgumentCheck.NotNull(statement, nameof(statement));
        ArgumentCheck.NotNull(state, nameof(state));

        return statement.Accept(this) as SelectStatement;
    }

    internal override SwqlExpression Visit(SelectStatement statement)
    {
        // A nested select is handled by a fresh instance, so its sort keys are matched against its
        // own select list and grouping, while this instance's fields keep describing the outer
        // statement.
        if (this.processingSelect)
        {
            OrderByFunctionCallRemover subVisitor = new OrderByFunctionCallRemover(this.catalog);
            SelectStatement previousSelect = this.currentSelect;
            SelectStatement result = statement.Accept(subVisitor) as SelectStatement;
            this.currentSelect = previousSelect;
            return result;
        }

        this.processingSelect = true;
        this.currentSelect = statement;
        return base.Visit(statement);
    }

    /// <summary>
    /// Returns the first select-list entity column that references the same entity full name with
    /// the same member, ignoring case. returnColumn is null when no column matches.
    /// </summary>
    private bool FindColumn(IEntityExpression entityExpr, out ColumnExpression returnColumn)
    {
        returnColumn = null;
        foreach (ColumnExpression column in this.currentSelect.SelectClause.Columns.Where(c => c.Expression.ExpressionKind == ExpressionKind.Entity))
        {
            EntityExpression expr = (EntityExpression)column.Expression;
            if (expr.ReferencesEntity(entityExpr.QualifiedEntity.FullName) && expr.Member.Equals(entityExpr.Member, StringComparison.OrdinalIgnoreCase))
            {
                returnColumn = column;
                return true;
            }
        }
        return false;
    }

    internal override SwqlExpression Visit(OrderByColumn sortColumn)
    {
        OrderByColumn result = sortColumn;
        SwqlExpression columnExpression = this.RemoveFunctionCalls(sortColumn.Expression);
        if (!ReferenceEquals(columnExpression, sortColumn.Expression))
        {
            result = new OrderByColumn(columnExpression, sortColumn.SortDirection);
        }

        if (result.Expression.ExpressionKind == ExpressionKind.Entity)
        {
            EntityExpression entityExpression = (EntityExpression) result.Expression;
            // For example, with SELECT F(T.X) AS A and ORDER BY A, where the catalog marks F as
            // monotonic, the alias resolves to that column and the sort key becomes T.X. The key
            // is replaced only when stripping changes the column's expression.
            if ((!entityExpression.EntityDefined && this.currentSelect.SelectClause.GetItemWithAlias(entityExpression.Member, out ColumnExpression foundColumn)) ||
                this.FindColumn(entityExpression, out foundColumn))
            {

                SwqlExpression expression = this.RemoveFunctionCalls(foundColumn.Expression);
                if (!ReferenceEquals(expression, foundColumn.Expression))
                {
                    result = new OrderByColumn(expression, sortColumn.SortDirection);
                }
            }
        }

        return result;
    }

    private SwqlExpression RemoveFunctionCalls(SwqlExpression expression)
    {
        if (this.groupingExpressionImages == null)
        {
            SelectClause selectClause = this.currentSelect.SelectClause;
            // The set holds the image of every expression in every grouping set, plus each select
            // alias wrapped in square brackets, and compares them case-insensitively.
            if (selectClause.AggregateDefined || this.currentSelect.GroupBy.IsDefined || this.currentSelect.GroupBy.Having.IsDefined)
            {
                // Not interested in whether function call is in WHERE clause or not. It would have been impossible to parse the statement if it were, because it must be an aggregate
                IEnumerable<string> groupingImages = this.currentSelect.GroupBy.GroupingSets.SelectMany(groupingSet => groupingSet.Expressions, (groupingSet, groupingExpression) => groupingExpression.ToString());

                IEnumerable<string> columnAliasImages = selectClause.Columns.Select(column => "[" + column.Alias + "]");
                this.groupingExpressionImages = new HashSet<string>(groupingImages.Concat(columnAliasImages), StringComparer.OrdinalIgnoreCase);
            }
        }

        MonotonicFunctionCallsStripper stripper = new MonotonicFunctionCallsStripper(this.catalog, this.groupingExpressionImages);
        expression.Accept(stripper);

        // StrippedExpression is null when nothing was cut, so the original instance is returned
        // and callers can detect no change by reference.
        return stripper.StrippedExpression ?? expression;
    }

    /// <summary>
    /// isBreakable starts true and is cleared by a nested select or by an entity missing from the
    /// grouping set. Only instances created with isOuterExpressionCutAllowed true record a
    /// StrippedExpression; instances created with false only report isBreakable.
    /// </summary>
    private class MonotonicFunctionCallsStripper : ControlFlowAggregatingSwqlExpressionVisitor
    {
        private readonly IDataProviderCatalog catalog;
        private readonly HashSet<string> groupingExpressionImages;
        private readonly bool isOuterExpressionCutAllowed;
        private bool isBreakable = true;

        public SwqlExpression StrippedExpression { get; private set; }

        public MonotonicFunctionCallsStripper(IDataProviderCatalog catalog, HashSet<string> groupingExpressionImages) :
            this(catalog, groupingExpressionImages, true)
        {}

        private MonotonicFunctionCallsStripper(IDataProviderCatalog catalog, HashSet<string> groupingExpressionImages, bool isOuterExpressionCutAllowed)
        {
            this.catalog = catalog;
            this.groupingExpressionImages = groupingExpressionImages;
            this.isOuterExpressionCutAllowed = isOuterExpressionCutAllowed;
        }

        internal override void Visit(SelectStatement statement)
        {
            // stop visiting non-persistence function call, because it may make subselect fail
            this.isBreakable = false;
        }

        internal override void Visit(FunctionCallExpression functionExpression)
        {
            if (!this.isBreakable)
                return;

            // The argument is examined by a new cutting stripper, so nested monotonic calls are
            // also peeled: F(G(T.X)), with both functions monotonic, yields T.X. The cut is kept
            // only if the argument stays breakable.
            if (this.isOuterExpressionCutAllowed &&
                this.catalog.GetFunction(functionExpression.FunctionName).IsMonotonic && functionExpression.Parameters.Count == 1)
            {
                SwqlExpression parameter = functionExpression.Parameters[0];
                MonotonicFunctionCallsStripper subStripper = new MonotonicFunctionCallsStripper(this.catalog, this.groupingExpressionImages, true);
                parameter.Accept(new TraversalVisitor(subStripper));
                if (subStripper.isBreakable)
                {
                    this.StrippedExpression = subStripper.StrippedExpression ?? parameter;
                }

                return;
            }

            // Any other call is never cut. Its parameters are only inspected, which can clear
            // isBreakable but never sets StrippedExpression.
            foreach (SwqlExpression parameter in functionExpression.Parameters)
            {
                this.Inspect(parameter);
            }
        }

        internal override void Visit(EntityExpression entity)
        {
            // member is either non-monotonic function call (what we don't want) or an entity from grouping set forbidden
            this.isBreakable &= this.IsInGroupingExpressions(entity);
        }

        internal override void VisitDefault(SwqlExpression inExp)
        {
            this.Inspect(inExp);
        }

        private void Inspect(SwqlExpression expression)
        {
            if (!this.isBreakable)
                return;

            MonotonicFunctionCallsStripper checker = new MonotonicFunctionCallsStripper(this.catalog, this.groupingExpressionImages, false);
            expression.Accept(new TraversalVisitor(checker));
            // An expression also passes when its own image is in the grouping set, such as a
            // grouped computed expression whose individual entities are not grouped.
            this.isBreakable = checker.isBreakable || this.IsInGroupingExpressions(expression);
        }

        private bool IsInGroupingExpressions(SwqlExpression expression)
        {
            if (this.groupingExpressionImages == null)
                return true; // not interested in this, this does not matter until we decide to cut the sort

            string expressionImage = expression.ToString();
            return this.groupingExpressionImages.Contains(expressionImage);
        }

        /// <summary>
        /// Forwards entity and function-call nodes to the wrapped visitor through its
        /// interface-typed Visit overloads.
        /// </summary>
        private class TraversalVisitor : DefaultSwqlExpressionVisitor
        {
            public TraversalVisitor(ISwqlExpressionVisitor innerVisitor) : base(innerVisitor) { }

            internal override void Visit(EntityExpression entityExpression)
            {
                this.InnerVisitor.Visit((IEntityExpression) entityExpression);
            }

            internal override void Visit(FunctionCallExpression function)
            {
                this.InnerVisitor.Visit((IFunctionCallExpression) function);
            }
        }
    }
}
