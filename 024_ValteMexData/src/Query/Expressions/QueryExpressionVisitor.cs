namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Summary description for QueryExpressionVisitor.
    /// </summary>
    internal abstract class QueryExpressionVisitor : IQueryExpressionVisitor
    {
        #region Query Expresion Visitor Members

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(ArithmeticExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(BaseFunctionExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(ColumnExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(ComparisonExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(Expression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(IsAExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(LogicalExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(NullExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit<SType>(ScalarExpression<SType> expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(TextExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(UnaryExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(AggregateExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(ExpressionListExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(ParameterExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(SearchedCaseExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(SimpleCaseExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(FieldExpression expr);

        /// <summary>
        /// Visit the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        public abstract void Visit(SearchedCaseExpression.WhenClause expr);

        #endregion

        /// <summary>
        /// Each explicit interface member downcasts to the concrete class, so only the classes of
        /// this assembly can be visited; any other implementation throws InvalidCastException.
        /// </summary>
        void IQueryExpressionVisitor.Visit(IArithmeticExpression expr)
        {
            this.Visit((ArithmeticExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IFunctionExpression expr)
        {
            this.Visit((BaseFunctionExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IColumnExpression expr)
        {
            this.Visit((ColumnExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IComparisonExpression expr)
        {
            this.Visit((ComparisonExpression)expr);
        }
        /// <summary>
        /// Nodes that reach the general IExpression overload are routed to the abstract
        /// Visit(Expression).
        /// </summary>
        void IQueryExpressionVisitor.Visit(IExpression expr)
        {
            this.Visit((Expression)expr);
        }
        void IQueryExpressionVisitor.Visit(IIsAExpression expr)
        {
            this.Visit((IsAExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(ILogicalExpression expr)
        {
            this.Visit((LogicalExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(INullExpression expr)
        {
            this.Visit((NullExpression)expr);
        }
        /// <summary>
        /// The generic scalar visit keeps SType, so the concrete visitor sees the typed
        /// ScalarExpression.
        /// </summary>
        void IQueryExpressionVisitor.Visit<SType>(IScalarExpression<SType> expr)
        {
            this.Visit<SType>((ScalarExpression<SType>)expr);
        }
        void IQueryExpressionVisitor.Visit(ITextExpression expr)
        {
            this.Visit((TextExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IUnaryExpression expr)
        {
            this.Visit((UnaryExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IAggregateExpression expr)
        {
            this.Visit((AggregateExpression)expr);
        }
        void IQueryExpressionVisitor.Visit(IExpressionListExpression expr)
        {
            this.Visit((ExpressionListExpression)expr);
        }

        void IQueryExpressionVisitor.Visit(IParameterExpression expr)
        {
            this.Visit((ParameterExpression)expr);
        }

        void IQueryExpressionVisitor.Visit(ISearchedCaseExpression expr)
        {
            this.Visit((SearchedCaseExpression)expr);
        }

        void IQueryExpressionVisitor.Visit(ISimpleCaseExpression expr)
        {
            this.Visit((SimpleCaseExpression)expr);
        }

        /// <summary>
        /// An IWhenClause must be the nested SearchedCaseExpression.WhenClause, the only type
        /// MakeWhenClause produces.
        /// </summary>
        void IQueryExpressionVisitor.Visit(IWhenClause expr)
        {
            this.Visit((SearchedCaseExpression.WhenClause)expr);
        }

        /// <summary>
        /// Fields follow the same downcast rule as every other node kind.
        /// </summary>
        void IQueryExpressionVisitor.Visit(IFieldExpression expr)
        {
            this.Visit((FieldExpression)expr);
        }
    }
}
