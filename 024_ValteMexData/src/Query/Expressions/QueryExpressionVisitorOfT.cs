namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// Summary description for QueryExpressionVisitorOfT.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal abstract class QueryExpressionVisitor<T> : IQueryExpressionVisitor<T>
    {
        #region Query Expresion Visitor Members

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(ArithmeticExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(BaseFunctionExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(ColumnExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(ComparisonExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(Expression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(IsAExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(LogicalExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(NullExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit<SType>(ScalarExpression<SType> expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(TextExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(UnaryExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(AggregateExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(ExpressionListExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(ParameterExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(SearchedCaseExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(SimpleCaseExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(FieldExpression expr);

        /// <summary>
        /// Visits the specified expr.
        /// </summary>
        /// <param name="expr">The expr.</param>
        /// <returns></returns>
        public abstract T Visit(SearchedCaseExpression.WhenClause expr);

        #endregion

        /// <summary>
        /// Typed counterpart of the void visitor: each interface call is downcast to the concrete
        /// class and its result returned, so a foreign implementation throws InvalidCastException.
        /// </summary>
        T IQueryExpressionVisitor<T>.Visit(IArithmeticExpression expr)
        { return this.Visit((ArithmeticExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IFunctionExpression expr)
        { return this.Visit((BaseFunctionExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IColumnExpression expr)
        { return this.Visit((ColumnExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IComparisonExpression expr)
        { return this.Visit((ComparisonExpression)expr); }
        /// <summary>
        /// General expressions go to the abstract Visit(Expression) overload.
        /// </summary>
        T IQueryExpressionVisitor<T>.Visit(IExpression expr)
        { return this.Visit((Expression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IIsAExpression expr)
        { return this.Visit((IsAExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(ILogicalExpression expr)
        { return this.Visit((LogicalExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(INullExpression expr)
        { return this.Visit((NullExpression)expr); }
        /// <summary>
        /// Keeps the scalar's type argument so the concrete visitor can return a value typed to it.
        /// </summary>
        T IQueryExpressionVisitor<T>.Visit<SType>(IScalarExpression<SType> expr)
        { return this.Visit<SType>((ScalarExpression<SType>)expr); }
        T IQueryExpressionVisitor<T>.Visit(ITextExpression expr)
        { return this.Visit((TextExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IUnaryExpression expr)
        { return this.Visit((UnaryExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IAggregateExpression expr)
        { return this.Visit((AggregateExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IExpressionListExpression expr)
        { return this.Visit((ExpressionListExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IParameterExpression expr)
        { return this.Visit((ParameterExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(ISearchedCaseExpression expr)
        { return this.Visit((SearchedCaseExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(ISimpleCaseExpression expr)
        { return this.Visit((SimpleCaseExpression)expr); }
        T IQueryExpressionVisitor<T>.Visit(IFieldExpression expr)
        { return this.Visit((FieldExpression)expr); }
        /// <summary>
        /// When clauses from simple and searched case expressions both arrive as the nested
        /// WhenClause type.
        /// </summary>
        T IQueryExpressionVisitor<T>.Visit(IWhenClause expr)
        { return this.Visit((SearchedCaseExpression.WhenClause)expr); }
    }
}
