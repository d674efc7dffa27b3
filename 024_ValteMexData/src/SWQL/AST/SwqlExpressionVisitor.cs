/*
 * Routes visits of SWQL syntax-tree nodes from their interface types to overloads that take the
 * concrete node classes. Callers hold nodes as interfaces such as IBinaryExpression and call the
 * ISwqlExpressionVisitor methods. Each of those methods casts the node to its concrete class and
 * calls the matching internal abstract overload, which a derived visitor supplies. The cast is the
 * only step between the two layers, so each interface node passed in must be an instance of the
 * concrete class its overload expects.
 */
namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Derived visitors override only the concrete-typed Visit overloads below; the interface
    /// methods in this class already forward to them, so a subclass needs no interface plumbing of
    /// its own.
    /// </summary>
    internal abstract class SwqlExpressionVisitor :
        ISwqlExpressionVisitor
    {
        #region Abstract methods

        #region ISwqlExpressionVisitor Members

        /// <summary>
        /// Every concrete node class has its own abstract overload, so a subclass must implement
        /// all of them, even for node kinds it ignores, before it can be instantiated.
        /// </summary>
        internal abstract void Visit(SelectStatement statement);

        internal abstract void Visit(QueryExpr query);

        internal abstract void Visit(SelectClause select);

        internal abstract void Visit(FromClause from);

        internal abstract void Visit(WhereClause where);

        internal abstract void Visit(OrderByClause orderBy);

        internal abstract void Visit(GroupByClause groupByClause);

        internal abstract void Visit(GroupingSet groupingSet);

        internal abstract void Visit(ColumnExpression column);

        internal abstract void Visit(OrderByColumn sortColumn);

        /// <summary>
        /// Catch-all overload for the base node class. The interface forwarder for ISwqlExpression
        /// lands here because the cast's static type is SwqlExpression, so overload resolution
        /// picks this method even when the runtime object is, say, a BinaryExpression.
        /// </summary>
        internal abstract void Visit(SwqlExpression inExp);

        internal abstract void Visit(FunctionCallExpression function);

        internal abstract void Visit(SourceExpression tableSource);

        internal abstract void Visit(ConstantExpression literal);

        internal abstract void Visit(BinaryExpression binary);

        internal abstract void Visit(UnaryExpression unary);

        internal abstract void Visit(EntityExpression entity);

        internal abstract void Visit(XmlReturnClause xmlReturn);

        internal abstract void Visit(AggregateExpression aggregateExpression);

        internal abstract void Visit(JoinClause joinClause);

        internal abstract void Visit(UnionClause unionClause);

        internal abstract void Visit(TopExpression topExpression);

        internal abstract void Visit(HavingExpression havingExpression);

        internal abstract void Visit(ExpressionListExpression expressionList);

        internal abstract void Visit(ParameterExpression parameter);

        internal abstract void Visit(ParameterValueExpression parameterValue);

        internal abstract void Visit(SimpleCaseExpression simpleCaseExpression);

        internal abstract void Visit(SearchedCaseExpression searchedCaseExpression);

        internal abstract void Visit(WhenClause whenClause);

        internal abstract void Visit(WithLimitationClause withLimitationClause);

        internal abstract void Visit(WithGranularityClause withGranularityClause);

        internal abstract void Visit(WithQueryPlanClause withQueryPlanClause);

        internal abstract void Visit(WithRowWindowClause withRowWindowClause);

        internal abstract void Visit(WithNoLockClause withNoLockClause);

        internal abstract void Visit(WithPragmaClause withPragmaClause);

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Visits an SWQL expression
        /// </summary>
        void ISwqlExpressionVisitor.Visit(IAggregateExpression aggregateExpression)
        {
            // The cast fixes the static type, so the compiler binds this call to the
            // AggregateExpression overload rather than back to this interface method. For example,
            // an IAggregateExpression that is not an AggregateExpression throws
            // InvalidCastException here, before any derived code runs.
            this.Visit((AggregateExpression)aggregateExpression);
        }

        void ISwqlExpressionVisitor.Visit(IBinaryExpression binary)
        {
            this.Visit((BinaryExpression)binary);
        }

        void ISwqlExpressionVisitor.Visit(IColumnExpression column)
        {
            this.Visit((ColumnExpression)column);
        }

        void ISwqlExpressionVisitor.Visit(IConstantExpression literal)
        {
            this.Visit((ConstantExpression)literal);
        }

        void ISwqlExpressionVisitor.Visit(IEntityExpression entity)
        {
            this.Visit((EntityExpression)entity);
        }

        void ISwqlExpressionVisitor.Visit(IExpressionListExpression expressionList)
        {
            this.Visit((ExpressionListExpression)expressionList);
        }

        void ISwqlExpressionVisitor.Visit(IFromClause from)
        {
            this.Visit((FromClause)from);
        }

        void ISwqlExpressionVisitor.Visit(IFunctionCallExpression function)
        {
            this.Visit((FunctionCallExpression)function);
        }

        void ISwqlExpressionVisitor.Visit(IGroupByClause groupByClause)
        {
            this.Visit((GroupByClause)groupByClause);
        }

        void ISwqlExpressionVisitor.Visit(IGroupingSet groupingSet)
        {
            this.Visit((GroupingSet)groupingSet);
        }

        void ISwqlExpressionVisitor.Visit(IHavingExpression havingExpression)
        {
            this.Visit((HavingExpression)havingExpression);
        }

        void ISwqlExpressionVisitor.Visit(IJoinClause joinClause)
        {
            this.Visit((JoinClause)joinClause);
        }

        void ISwqlExpressionVisitor.Visit(IOrderByClause orderBy)
        {
            this.Visit((OrderByClause)orderBy);
        }

        void ISwqlExpressionVisitor.Visit(IOrderByColumn sortColumn)
        {
            this.Visit((OrderByColumn)sortColumn);
        }

        void ISwqlExpressionVisitor.Visit(IParameterExpression parameter)
        {
            this.Visit((ParameterExpression)parameter);
        }

        void ISwqlExpressionVisitor.Visit(IParameterValueExpression parameterValue)
        {
            this.Visit((ParameterValueExpression)parameterValue);
        }

        void ISwqlExpressionVisitor.Visit(IQueryExpr query)
        {
            this.Visit((QueryExpr)query);
        }

        void ISwqlExpressionVisitor.Visit(ISearchedCaseExpression searchedCaseExpression)
        {
            this.Visit((SearchedCaseExpression)searchedCaseExpression);
        }

        void ISwqlExpressionVisitor.Visit(ISelectClause select)
        {
            this.Visit((SelectClause)select);
        }

        void ISwqlExpressionVisitor.Visit(ISelectStatement statement)
        {
            this.Visit((SelectStatement)statement);
        }

        void ISwqlExpressionVisitor.Visit(ISimpleCaseExpression simpleCaseExpression)
        {
            this.Visit((SimpleCaseExpression)simpleCaseExpression);
        }

        void ISwqlExpressionVisitor.Visit(ISourceExpression tableSource)
        {
            this.Visit((SourceExpression)tableSource);
        }

        /// <summary>
        /// Unlike the other forwarders, this one does not reach a type-specific overload: a
        /// BinaryExpression passed as ISwqlExpression goes to Visit(SwqlExpression), not
        /// Visit(BinaryExpression), unless the derived visitor dispatches further itself.
        /// </summary>
        void ISwqlExpressionVisitor.Visit(ISwqlExpression inExp)
        {
            this.Visit((SwqlExpression)inExp);
        }

        void ISwqlExpressionVisitor.Visit(ITopExpression topExpression)
        {
            this.Visit((TopExpression)topExpression);
        }

        void ISwqlExpressionVisitor.Visit(IUnaryExpression unary)
        {
            this.Visit((UnaryExpression)unary);
        }

        void ISwqlExpressionVisitor.Visit(IUnionClause unionClause)
        {
            this.Visit((UnionClause)unionClause);
        }

        void ISwqlExpressionVisitor.Visit(IWhenClause whenClause)
        {
            this.Visit((WhenClause)whenClause);
        }

        void ISwqlExpressionVisitor.Visit(IWhereClause where)
        {
            this.Visit((WhereClause)where);
        }

        void ISwqlExpressionVisitor.Visit(IWithLimitationClause withLimitationClause)
        {
            this.Visit((WithLimitationClause)withLimitationClause);
        }

        void ISwqlExpressionVisitor.Visit(IWithGranularityClause withGranularityClause)
        {
            this.Visit((WithGranularityClause)withGranularityClause);
        }

        void ISwqlExpressionVisitor.Visit(IWithQueryPlanClause withQueryPlanClause)
        {
            this.Visit((WithQueryPlanClause)withQueryPlanClause);
        }

        void ISwqlExpressionVisitor.Visit(IWithRowWindowClause withRowWindowClause)
        {
            this.Visit((WithRowWindowClause)withRowWindowClause);
        }

        public void Visit(IWithNoLockClause withNoLockClause)
        {
            this.Visit((WithNoLockClause)withNoLockClause);
        }

        public void Visit(IWithPragmaClause withPragmaClause)
        {
            this.Visit((WithPragmaClause)withPragmaClause);
        }
        #endregion

        #region Visiting xml clauses

        /// <summary>
        /// The XML return clause forwards like the others, so the XmlReturnClause overload above
        /// receives it.
        /// </summary>
        void ISwqlExpressionVisitor.Visit(IXmlReturnClause xmlReturn)
        {
            this.Visit((XmlReturnClause)xmlReturn);
        }

        #endregion
    }
}
