using System;
using System.Diagnostics;
using ArgumentCheck = ValteMex.Data.Utility.ArgumentCheck;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Internal visitor base class
    /// </summary>
    /// <typeparam name="T">the type of the visitor result</typeparam>
    internal abstract class SwqlExpressionVisitorOfT<T> : ISwqlExpressionVisitorOfT<T>
    {
        /// <summary>
        /// Called when visiting the <see cref="SelectStatement"/> expression.
        /// </summary>
        /// <param name="statement">the <see cref="SelectStatement"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SelectStatement statement);

        /// <summary>
        /// Called when visiting the <see cref="QueryExpr"/> expression.
        /// </summary>
        /// <param name="query">the <see cref="QueryExpr"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(QueryExpr query);

        /// <summary>
        /// Called when visiting the <see cref="SelectClause"/> expression.
        /// </summary>
        /// <param name="select">the <see cref="SelectClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SelectClause select);

        /// <summary>
        /// Called when visiting the <see cref="FromClause"/> expression.
        /// </summary>
        /// <param name="from">the <see cref="FromClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(FromClause from);

        /// <summary>
        /// Called when visiting the <see cref="WhereClause"/> expression.
        /// </summary>
        /// <param name="where">the <see cref="WhereClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WhereClause where);

        /// <summary>
        /// Called when visiting the <see cref="OrderByClause"/> expression.
        /// </summary>
        /// <param name="orderBy">the <see cref="OrderByClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(OrderByClause orderBy);

        /// <summary>
        /// Called when visiting the <see cref="GroupByClause"/> expression.
        /// </summary>
        /// <param name="groupByClause">the <see cref="GroupByClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(GroupByClause groupByClause);

        /// <summary>
        /// Called when visiting the <see cref="GroupingSet"/> expression.
        /// </summary>
        /// <param name="groupingSet">the <see cref="GroupingSet"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(GroupingSet groupingSet);

        /// <summary>
        /// Called when visiting the <see cref="ColumnExpression"/> expression.
        /// </summary>
        /// <param name="column">the <see cref="ColumnExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(ColumnExpression column);

        /// <summary>
        /// Called when visiting the <see cref="OrderByColumn"/> expression.
        /// </summary>
        /// <param name="sortColumn">the <see cref="OrderByColumn"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(OrderByColumn sortColumn);

        /// <summary>
        /// Called when visiting the <see cref="SwqlExpression"/> expression.
        /// </summary>
        /// <param name="inExp">the <see cref="SwqlExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SwqlExpression inExp);

        /// <summary>
        /// Called when visiting the <see cref="FunctionCallExpression"/> expression.
        /// </summary>
        /// <param name="function">the <see cref="FunctionCallExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(FunctionCallExpression function);

        /// <summary>
        /// Called when visiting the <see cref="SourceExpression"/> expression.
        /// </summary>
        /// <param name="tableSource">the <see cref="SourceExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SourceExpression tableSource);

        /// <summary>
        /// Called when visiting the <see cref="ConstantExpression"/> expression.
        /// </summary>
        /// <param name="literal">the <see cref="ConstantExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(ConstantExpression literal);

        /// <summary>
        /// Called when visiting the <see cref="BinaryExpression"/> expression.
        /// </summary>
        /// <param name="binary">the <see cref="BinaryExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(BinaryExpression binary);

        /// <summary>
        /// Called when visiting the <see cref="UnaryExpression"/> expression.
        /// </summary>
        /// <param name="unary">the <see cref="UnaryExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(UnaryExpression unary);

        /// <summary>
        /// Called when visiting the <see cref="EntityExpression"/> expression.
        /// </summary>
        /// <param name="entity">the <see cref="EntityExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(EntityExpression entity);

        /// <summary>
        /// Called when visiting the <see cref="XmlReturnClause"/> expression.
        /// </summary>
        /// <param name="xmlReturn">the <see cref="XmlReturnClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(XmlReturnClause xmlReturn);

        /// <summary>
        /// Called when visiting the <see cref="AggregateExpression"/> expression.
        /// </summary>
        /// <param name="aggregateExpression">the <see cref="AggregateExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(AggregateExpression aggregateExpression);

        /// <summary>
        /// Called when visiting the <see cref="JoinClause"/> expression.
        /// </summary>
        /// <param name="joinClause">the <see cref="JoinClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(JoinClause joinClause);

        /// <summary>
        /// Called when visiting the <see cref="UnionClause"/> expression.
        /// </summary>
        /// <param name="unionClause">the <see cref="UnionClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(UnionClause unionClause);

        /// <summary>
        /// Called when visiting the <see cref="TopExpression"/> expression.
        /// </summary>
        /// <param name="topExpression">the <see cref="TopExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(TopExpression topExpression);

        /// <summary>
        /// Called when visiting the <see cref="HavingExpression"/> expression
        /// </summary>
        /// <param name="havingExpression">the <see cref="HavingExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(HavingExpression havingExpression);

        /// <summary>
        /// Called when visiting the <see cref="ExpressionListExpression"/> expression
        /// </summary>
        /// <param name="expressionList">the <see cref="ExpressionListExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(ExpressionListExpression expressionList);

        /// <summary>
        /// Called when visiting the <see cref="ParameterExpression"/> expression
        /// </summary>
        /// <param name="parameterExpression">the <see cref="ParameterExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(ParameterExpression parameterExpression);

        /// <summary>
        /// Called when visiting the <see cref="ParameterValueExpression"/> expression
        /// </summary>
        /// <param name="parameterValueExpression">the <see cref="ParameterValueExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(ParameterValueExpression parameterValueExpression);

        /// <summary>
        /// Called when visiting the <see cref="WithGranularityClause"/> expression
        /// </summary>
        /// <param name="withGranularityClause">the <see cref="WithGranularityClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithGranularityClause withGranularityClause);

        /// <summary>
        /// Called when visiting the <see cref="WithLimitationClause"/> expression
        /// </summary>
        /// <param name="withLimitationClause">the <see cref="WithLimitationClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithLimitationClause withLimitationClause);

        /// <summary>
        /// Called when visiting the <see cref="WithRowWindowClause"/> expression
        /// </summary>
        /// <param name="withRowWindowClause">the <see cref="WithRowWindowClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithRowWindowClause withRowWindowClause);

        /// <summary>
        /// Called when visiting the <see cref="WithQueryPlanClause"/> expression
        /// </summary>
        /// <param name="withQueryPlanClause">the <see cref="WithQueryPlanClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithQueryPlanClause withQueryPlanClause);

        /// <summary>
        /// Called when visiting the <see cref="SimpleCaseExpression"/> expression
        /// </summary>
        /// <param name="simpleCaseExpression">the <see cref="SimpleCaseExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SimpleCaseExpression simpleCaseExpression);

        /// <summary>
        /// Called when visiting the <see cref="SearchedCaseExpression"/> expression
        /// </summary>
        /// <param name="searchedCaseExpression">the <see cref="SearchedCaseExpression"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(SearchedCaseExpression searchedCaseExpression);

        /// <summary>
        /// Called when visiting the <see cref="WhenClause"/> expression
        /// </summary>
        /// <param name="whenClause">the <see cref="WhenClause"/> expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WhenClause whenClause);

        /// <summary>
        /// Called when visiting the WithSchemaOnlyClause expression
        /// </summary>
        /// <param name="withSchemaOnlyClause">the WithSchemaOnlyClause expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithSchemaOnlyClause withSchemaOnlyClause);

        /// <summary>
        /// Called when visiting the WithNoLockClause expression
        /// </summary>
        /// <param name="withNoLockClause">the WithNoLockClause expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithNoLockClause withNoLockClause);

        /// <summary>
        /// Called when visiting the WithAllFeaturesClause expression
        /// </summary>
        /// <param name="withAllFeaturesClause">the WithAllFeaturesClause expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithAllFeaturesClause withAllFeaturesClause);

        /// <summary>
        /// Called when visiting the WithPragmaClause expression
        /// </summary>
        /// <param name="withPragmaClause">the WithPragmaClause expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithPragmaClause withPragmaClause);

        /// <summary>
        /// Called when visiting the WithFilterOnClause expression
        /// </summary>
        /// <param name="withFilterOnClause">the WithFilterOnClause expression</param>
        /// <returns>the result of visiting</returns>
        internal abstract T Visit(WithFilterOnClause withFilterOnClause);

        /// <summary>
        /// Each explicit interface method narrows the interface argument to its concrete node type
        /// and forwards it to the matching abstract overload. The cast assumes every node reaching
        /// this visitor is one of the concrete classes in this namespace. An interface
        /// implementation from elsewhere would throw InvalidCastException here rather than being
        /// visited.
        /// </summary>
        T ISwqlExpressionVisitorOfT<T>.Visit(IAggregateExpression aggregateExpression) { return Visit((AggregateExpression)aggregateExpression); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IBinaryExpression binary) { return Visit((BinaryExpression)binary); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IColumnExpression column) { return Visit((ColumnExpression)column); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IConstantExpression literal) { return Visit((ConstantExpression)literal); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IEntityExpression entity) { return Visit((EntityExpression)entity); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IExpressionListExpression expressionList) { return Visit((ExpressionListExpression)expressionList); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IFromClause from) { return Visit((FromClause)from); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IFunctionCallExpression function) { return Visit((FunctionCallExpression)function); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IGroupByClause groupByClause) { return Visit((GroupByClause)groupByClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IGroupingSet groupingSet) { return Visit((GroupingSet)groupingSet); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IHavingExpression havingExpression) { return Visit((HavingExpression)havingExpression); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IJoinClause joinClause) { return Visit((JoinClause)joinClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IOrderByClause orderBy) { return Visit((OrderByClause)orderBy); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IOrderByColumn sortColumn) { return Visit((OrderByColumn)sortColumn); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IParameterExpression parameter) { return Visit((ParameterExpression)parameter); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IParameterValueExpression parameterValue) { return Visit((ParameterValueExpression)parameterValue); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IQueryExpr query) { return Visit((QueryExpr)query); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ISearchedCaseExpression searchedCaseExpression) { return Visit((SearchedCaseExpression)searchedCaseExpression); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ISelectClause select) { return Visit((SelectClause)select); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ISelectStatement statement) { return Visit((SelectStatement)statement); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ISimpleCaseExpression simpleCaseExpression) { return Visit((SimpleCaseExpression)simpleCaseExpression); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ISourceExpression tableSource) { return Visit((SourceExpression)tableSource); }
        /// <summary>
        /// The general ISwqlExpression overload forwards to the Visit(SwqlExpression) catch-all.
        /// Nodes that call visitor.Visit((ISwqlExpression)this) land here instead of on their own
        /// typed overload.
        /// </summary>
        T ISwqlExpressionVisitorOfT<T>.Visit(ISwqlExpression inExp) { return Visit((SwqlExpression)inExp); }
        T ISwqlExpressionVisitorOfT<T>.Visit(ITopExpression topExpression) { return Visit((TopExpression)topExpression); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IUnaryExpression unary) { return Visit((UnaryExpression)unary); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IUnionClause unionClause) { return Visit((UnionClause)unionClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWhenClause whenClause) { return Visit((WhenClause)whenClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWhereClause where) { return Visit((WhereClause)where); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithGranularityClause withGranularityClause) { return Visit((WithGranularityClause)withGranularityClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithLimitationClause withLimitationClause) { return Visit((WithLimitationClause)withLimitationClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithQueryPlanClause withQueryPlanClause) { return Visit((WithQueryPlanClause)withQueryPlanClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithSchemaOnlyClause withSchemaOnlyClause) { return Visit((WithSchemaOnlyClause)withSchemaOnlyClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithNoLockClause withNoLockClause) { return Visit((WithNoLockClause)withNoLockClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithAllFeaturesClause withAllFeaturesClause) { return Visit((WithAllFeaturesClause)withAllFeaturesClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithPragmaClause withPragmaClause) { return Visit((WithPragmaClause)withPragmaClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithFilterOnClause withFilterOnClause) { return Visit((WithFilterOnClause)withFilterOnClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IWithRowWindowClause withRowWindowClause) { return Visit((WithRowWindowClause)withRowWindowClause); }
        T ISwqlExpressionVisitorOfT<T>.Visit(IXmlReturnClause xmlReturn) { return Visit((XmlReturnClause)xmlReturn); }
    }

    /// <summary>
    /// Represents a top expression;
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class TopExpression : SwqlExpression, ITopExpression
    {
        /// <summary>
        /// Both fields are set once in the constructor, so a TopExpression can be shared between
        /// trees and used as a hash key without its hash changing.
        /// </summary>
        readonly SwqlExpression _count;
        readonly bool _isPercentage;

        /// <summary>
        /// Gets the count expression.
        /// </summary>
        public SwqlExpression Count { get { return _count; } }

        ISwqlExpression ITopExpression.Count { get { return Count; } }

        /// <summary>
        /// Gets a value indicating whether this <see cref="TopExpression"/> is a percentage.
        /// </summary>
        /// <value><see langword="true"/> if this instance is a percentage; otherwise, <see langword="false"/>.</value>
        public bool IsPercentage { get { return _isPercentage; } }

        /// <summary>
        /// Initializes a <see cref="TopExpression"/> object with the given <paramref name="count"/>.
        /// </summary>
        /// <param name="count">the count expression</param>
        public TopExpression(SwqlExpression count) : this(count, false) { }

        /// <summary>
        /// Initializes a <see cref="TopExpression"/> object with the given <paramref name="count"/> 
        /// and flag whether it specifies percentage of total results.
        /// </summary>
        /// <param name="count">the count expression.</param>
        /// <param name="isPercentage">if set to <see langword="true" /> the top specifies percentage.</param>
        public TopExpression(SwqlExpression count, bool isPercentage)
            : base(ExpressionKind.Top)
        {
            // The count is mandatory. ToString, Equals and GetHashCode all dereference or print it
            // without a null check.
            if (count == null)
            {
                throw new ArgumentNullException("count");
            }

            _count = count;
            _isPercentage = isPercentage;
        }

        /// <summary>
        /// Initializes a <see cref="TopExpression"/> object by copying another existing <see cref="TopExpression"/>.
        /// </summary>
        /// <param name="expression">the expression to copy.</param>
        public TopExpression(TopExpression expression) : this(expression.Count, expression.IsPercentage) { }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // This prints as "TOP <count>" with " PERCENT" appended only when the flag is set. For
            // example, a constant 10 with the flag set gives "TOP 10 PERCENT".
            return "TOP " + _count + (IsPercentage ? " PERCENT" : string.Empty);
        }

        /// <summary>
        /// Writes a debugging string representation with proper whitespace
        /// to the provided <see cref="System.IO.TextWriter">writer</see>.
        /// </summary>
        /// <param name="writer">The writer to receive the debug string.</param>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            // WriteTo reuses ToString, so the debugger display and the written query text never
            // differ for this node.
            writer.Write(ToString());
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="TopExpression"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The specified <see cref="TopExpression"/> to check.</param>
        /// <returns>
        /// <see langword="true" /> if the specified <see cref="TopExpression"/> is equal to this instance, otherwise. <see langword="false" />
        /// </returns>
        public bool Equals(TopExpression other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two TOP nodes are equal only when the base state, the count expression and the
            // percentage flag all match. "TOP 10" and "TOP 10 PERCENT" are therefore different
            // keys.
            return base.Equals(other) && Equals(other._count, _count) && other._isPercentage.Equals(_isPercentage);
        }

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The specified <see cref="Object"/> to check.</param>
        /// <returns><see langword="true" /> if the specified <see cref="Object"/> is equal to this instance, otherwise. <see langword="false" /></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any object that is not a TopExpression becomes null through the as-cast, and the
            // typed overload returns false for it.
            return Equals(obj as TopExpression);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance that is suitable for use in hashing
        /// algorithms and data structures such as a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The base hash is mixed with the count and then with the flag, using the multiplier
            // 397 at each step, so the same inputs always give the same hash. This matches the
            // fields compared in Equals.
            return ((base.GetHashCode() * 397) ^ _count.GetHashCode()) * 397 ^ _isPercentage.GetHashCode();
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            // This is the double dispatch step. Passing "this" with its static type TopExpression
            // selects the visitor's TopExpression-specific overload.
            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// Helper class to support operator resolution
    /// </summary>
    internal static class TypeHelper
    {
        /// <summary>
        /// Converts the <see cref="JoinType"/> into its SWQL join keyword
        /// </summary>
        /// <param name="joinType">the join type</param>
        /// <returns>the join keyword</returns>
        internal static string GetJoinString(JoinType joinType)
        {
            // This is the inverse of GetJoinType for printing. Any JoinType value not listed here
            // throws instead of producing an empty keyword.
            switch (joinType)
            {
                case JoinType.Inner:
                    return "INNER JOIN";

                case JoinType.Left:
                    return "LEFT JOIN";

                case JoinType.Right:
                    return "RIGHT JOIN";

                case JoinType.Full:
                    return "FULL JOIN";

                default:
                    throw new ArgumentOutOfRangeException("joinType");
            }
        }

        /// <summary>
        /// Converts the antlr <see cref="string"/> join type into a <see cref="JoinType"/>
        /// </summary>
        /// <param name="joinType">the string join type</param>
        /// <returns>the resolved <see cref="JoinType"/></returns>
        internal static JoinType GetJoinType(string joinType)
        {
            // The match is case-insensitive on the enum member name. A token text such as "left"
            // or "LEFT" resolves to JoinType.Left. Text that matches no member makes Enum.Parse
            // throw ArgumentException, and null makes it throw ArgumentNullException.
            return (JoinType)Enum.Parse(typeof(JoinType), joinType, true);
        }

        /// <summary>
        /// Converts the antlr <see cref="int"/> unary operator into a <see cref="UnaryOperator"/>
        /// </summary>
        /// <param name="oper">the antlr <see cref="int"/> unary operator</param>
        /// <returns>the resolved <see cref="UnaryOperator"/></returns>
        internal static UnaryOperator GetUnaryOperator(int oper)
        {
            // These integer cases are parser token type numbers. They are only meaningful while
            // they agree with the token numbering of the grammar in use. The same numbers appear
            // again in GetOperator, which returns the corresponding ExpressionKind values, so the
            // two switches must be changed together.
            switch (oper)
            {
                case 113:
                    return UnaryOperator.Positive;

                case 112:
                    return UnaryOperator.Negative;

                case 14:
                    return UnaryOperator.BitwizeNot;

                case 60:
                    return UnaryOperator.IsNotNull;

                case 61:
                    return UnaryOperator.IsNull;

                // Any token that is not one of the five unary forms is rejected with the offending
                // value attached to the exception.
                default:
                    throw new ArgumentOutOfRangeException("oper", oper, "Invalid operation for Unary operation");
            }
        }

        /// <summary>
        /// Determines whether [is associative binary operator] [the specified op]
        /// </summary>
        /// <param name="op">The op.</param>
        /// <returns></returns>
        internal static bool IsAssociativeBinaryOperator(ExpressionKind op)
        {
            // Only AND, OR and multiplication count as associative here. Plus is left out, and so
            // is every other operator, so callers treat them as order- and grouping-sensitive.
            return op == ExpressionKind.And || op == ExpressionKind.Or || op == ExpressionKind.Multiply;
        }

        /// <summary>
        /// Converts the antlr <see cref="int"/> operator into a <see cref="ExpressionKind"/>
        /// </summary>
        /// <param name="oper">the antlr <see cref="int"/> operator</param>
        /// <returns>the resolved <see cref="ExpressionKind"/></returns>
        internal static ExpressionKind GetOperator(int oper)
        {
            // Token numbers map to binary kinds. The unary and IS forms are also accepted here, so
            // one token maps to the same kind whichever path reads it. Adding a token to the
            // grammar requires a case here, or parsing that operator throws
            // ArgumentOutOfRangeException.
            switch (oper)
            {
                case 6:
                    return ExpressionKind.And;

                case 87:
                    return ExpressionKind.Or;

                case 13:
                    return ExpressionKind.BitwiseAnd;

                case 15:
                    return ExpressionKind.BitwiseOr;

                case 91:
                    return ExpressionKind.Plus;

                case 72:
                    return ExpressionKind.Minus;

                case 105:
                    return ExpressionKind.Multiply;

                case 73:
                    return ExpressionKind.Modulo;

                case 30:
                    return ExpressionKind.Divide;

                case 47:
                    return ExpressionKind.GreaterThan;

                case 44:
                    return ExpressionKind.GreaterThanEqual;

                case 67:
                    return ExpressionKind.LessThan;

                case 63:
                    return ExpressionKind.LessThanEqual;

                case 34:
                    return ExpressionKind.Equal;

                case 74:
                    return ExpressionKind.NotEqual;

                case 65:
                    return ExpressionKind.Like;

                case 78:
                    return ExpressionKind.NotLike;

                case 53:
                    return ExpressionKind.In;

                case 77:
                    return ExpressionKind.NotIn;

                case 61:
                    return ExpressionKind.IsNull;

                case 60:
                    return ExpressionKind.IsNotNull;

                case 113:
                    return ExpressionKind.UnaryPlus;

                case 112:
                    return ExpressionKind.UnaryMinus;

                case 14:
                    return ExpressionKind.BitwizeNot;

                case 59:
                    return ExpressionKind.IsA;

                default:
                    throw new ArgumentOutOfRangeException("oper");
            }
        }

        /// <summary>
        /// Gets the operator symbol.
        /// </summary>
        /// <param name="operator">The operator.</param>
        /// <returns></returns>
        internal static string GetOperatorSymbol(ExpressionKind @operator)
        {
            // This produces the text placed between operands when printing binary expressions.
            switch (@operator)
            {
                case ExpressionKind.And:
                    return "AND";

                case ExpressionKind.Or:
                    return "OR";

                case ExpressionKind.BitwiseAnd:
                    return "&";

                case ExpressionKind.BitwiseOr:
                    return "|";

                case ExpressionKind.Plus:
                    return "+";

                case ExpressionKind.Minus:
                    return "-";

                case ExpressionKind.Multiply:
                    return "*";

                case ExpressionKind.Divide:
                    return "/";

                case ExpressionKind.Modulo:
                    return "%";

                case ExpressionKind.GreaterThan:
                    return ">";

                case ExpressionKind.GreaterThanEqual:
                    return ">=";

                case ExpressionKind.LessThan:
                    return "<";

                case ExpressionKind.LessThanEqual:
                    return "<=";

                case ExpressionKind.Equal:
                    return "=";

                case ExpressionKind.NotEqual:
                    return "<>";

                case ExpressionKind.Like:
                    return "LIKE";

                case ExpressionKind.NotLike:
                    return "NOT LIKE";

                case ExpressionKind.In:
                    return "IN";

                case ExpressionKind.NotIn:
                    return "NOT IN";

                // IsNull and IsNotNull print only the "IS" or "IS NOT" part. The word NULL is
                // expected to come from the right-hand operand. The unary form in
                // UnaryExpression.WriteTo writes the full " IS NULL" itself.
                case ExpressionKind.IsNull:
                    return "IS";

                case ExpressionKind.IsNotNull:
                    return "IS NOT";

                case ExpressionKind.IsA:
                    return "ISA";

                // The unary-only kinds UnaryPlus, UnaryMinus and BitwizeNot have no symbol here
                // and throw. They are printed by UnaryExpression.WriteTo.
                default:
                    throw new ArgumentOutOfRangeException("operator");
            }
        }

        /// <summary>
        /// Converts the antlr <see cref="int"/> value type into a <see cref="ValueType"/>
        /// </summary>
        /// <param name="type">the antlr <see cref="int"/> value type</param>
        /// <returns>the resolved <see cref="ValueType"/></returns>
        internal static ValueType GetValueType(int type)
        {
            // These are literal token numbers from the parser, mapped to value types. They must
            // stay aligned with the grammar's token numbering.
            switch (type)
            {
                case 82:
                    return ValueType.Int;

                case 83:
                    return ValueType.Long;

                case 81:
                    return ValueType.Float;

                case 80:
                    return ValueType.Double;

                case 49:
                    return ValueType.Identifier;

                case 94:
                    return ValueType.String;

                case 79:
                    return ValueType.NULL;
                // Two distinct tokens both resolve to Boolean, so both literal spellings share one
                // value type.
                case 39:
                case 111:
                    return ValueType.Boolean;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }

    /// <summary>
    /// Defines a unary expression (i.e. +col1, -strValue, etc.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class UnaryExpression : SwqlExpression, IUnaryExpression
    {
        readonly UnaryOperator _operator;
        readonly SwqlExpression _expression;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnaryExpression"/> class.
        /// </summary>
        /// <param name="operator">The operator.</param>
        /// <param name="expression">The expression.</param>
        public UnaryExpression(UnaryOperator @operator, SwqlExpression expression, Utility.TypeInformation type = default)
            : base(GetExpressionType(@operator), ResolveType(expression, @operator, type))
        {
            _operator = @operator;
            _expression = expression;
        }

        /// <summary>
        /// Gets the expression.
        /// </summary>
        /// <value>The expression.</value>
        public SwqlExpression Expression
        { get { return _expression; } }

        ISwqlExpression IUnaryExpression.Expression
        { get { return Expression; } }

        /// <summary>
        /// Gets the operator.
        /// </summary>
        /// <value>The operator.</value>
        public UnaryOperator Operator
        { get { return _operator; } }

        /// <summary>
        /// An explicitly supplied type always wins. Only when the caller passes the default
        /// TypeInformation is the type inferred from the operator.
        /// </summary>
        private static Utility.TypeInformation ResolveType(SwqlExpression expression, UnaryOperator @operator, Utility.TypeInformation type)
        {
            if (type != default(Utility.TypeInformation))
            {
                return type;
            }
            var result = default(Utility.TypeInformation);
            switch (@operator)
            {
                // The sign and bitwise-not operators keep the operand's result type. For example,
                // negating an Int column still yields Int. This dereferences the operand, so a
                // null expression throws here at construction.
                case UnaryOperator.Positive:
                case UnaryOperator.Negative:
                case UnaryOperator.BitwizeNot:
                    result = expression.ResultType;
                    break;

                // Null tests always yield Boolean, whatever the operand's type.
                case UnaryOperator.IsNull:
                case UnaryOperator.IsNotNull:
                    result = Utility.TypeInformation.Boolean;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("operator", @operator, null);
            }
            return result;
        }

        private static ExpressionKind GetExpressionType(UnaryOperator @operator)
        {
            switch (@operator)
            {
                case UnaryOperator.Positive:
                    return ExpressionKind.UnaryPlus;

                case UnaryOperator.Negative:
                    return ExpressionKind.UnaryMinus;

                case UnaryOperator.BitwizeNot:
                    return ExpressionKind.BitwizeNot;

                case UnaryOperator.IsNull:
                    return ExpressionKind.IsNull;

                case UnaryOperator.IsNotNull:
                    return ExpressionKind.IsNotNull;

                default:
                    throw new ArgumentOutOfRangeException("operator");
            }
        }

        /// <summary>
        /// The node reports a reference to the entity path if its operand does. Otherwise it falls
        /// back to the base check.
        /// </summary>
        internal override bool ReferencesEntity(string path)
        {
            if (_expression != null && _expression.ReferencesEntity(path))
                return true;

            return base.ReferencesEntity(path);
        }


        /// <summary>
        /// Writes a debugging string representation with proper whitespace
        /// to the provided <see cref="T:System.IO.TextWriter"/> writer.
        /// </summary>
        /// <param name="writer">The writer to receive the debug string.</param>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            // Null tests print in postfix form and are wrapped in parentheses, giving for example
            // "(col IS NOT NULL)". The parentheses keep the test grouped when it sits inside a
            // larger expression.
            if (_operator == UnaryOperator.IsNull || _operator == UnaryOperator.IsNotNull)
            {
                writer.Write("(");
                _expression.WriteTo(writer);
                if (_operator == UnaryOperator.IsNull)
                {
                    writer.Write(" IS NULL");
                }
                else
                {
                    writer.Write(" IS NOT NULL");
                }
                writer.Write(")");
                return;
            }

            // The remaining operators print in prefix form with no space and no parentheses, for
            // example "-col1" or "~flags".
            switch (_operator)
            {
                case UnaryOperator.Positive:
                    writer.Write("+");
                    break;

                case UnaryOperator.Negative:
                    writer.Write("-");
                    break;

                case UnaryOperator.BitwizeNot:
                    writer.Write("~");
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
            _expression.WriteTo(writer);
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. 
        ///                 </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var that = obj as UnaryExpression;
            if (that == null) return false;

            // Equality requires the same base state, an equal operand and the same operator. "-x"
            // and "+x" are not equal.
            return base.Equals(that)
                && _expression.Equals(that._expression)
                && _operator == that._operator;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash uses only the operator and the operand. Equal nodes have equal operators
            // and operands, so they always hash alike.
            return _operator.GetHashCode() * 397 ^ (_expression != null ? _expression.GetHashCode() : 0);
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// Represents a union clause
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class UnionClause : SwqlExpression, IUnionClause
    {
        /// <summary>
        /// Select may be null. No null check is made in the constructors, and GetHashCode guards
        /// against it.
        /// </summary>
        readonly SelectStatement _select;
        readonly bool _distinct;

        /// <summary>
        /// Gets the select clause
        /// </summary>
        public SelectStatement Select { get { return _select; } }
        ISelectStatement IUnionClause.Select { get { return Select; } }

        /// <summary>
        /// Gets a flag indicating if the union is distinct
        /// </summary>
        public bool IsDistinct { get { return _distinct; } }

        /// <summary>
        /// Initializes a <see cref="UnionClause"/> object with the given <see cref="SelectStatement"/>.
        /// </summary>
        /// <param name="select"></param>
        public UnionClause(SelectStatement select, bool distinct)
            : base(ExpressionKind.Union)
        {
            // The flag means a plain UNION. False means UNION ALL, which the single-argument
            // constructor selects by default.
            _select = select;
            _distinct = distinct;
        }

        public UnionClause(SelectStatement select)
            : this(select, false)
        { }

        // Prints the expression in <code>UNION [ALL] ( select )</code> format.
        public override void WriteTo(System.IO.TextWriter writer)
        {
            writer.Write("UNION");
            // A non-distinct union prints as "UNION ALL". A distinct one prints as bare "UNION".
            if (IsDistinct != true)
            {
                writer.Write(" ALL");
            }
            // The nested select is wrapped in parentheses on their own lines, giving "UNION ALL",
            // a newline, "(", the select, and ")".
            writer.Write(Environment.NewLine + "(" + Environment.NewLine);
            this._select.WriteTo(writer);
            writer.Write(Environment.NewLine + ")");
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. 
        ///                 </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var that = obj as UnionClause;
            if (that == null) return false;

            // Distinctness is compared before the selects, so UNION and UNION ALL over the same
            // select are unequal.
            return base.Equals(that)
                && _distinct == that._distinct
                && _select.Equals(that._select);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return (_select != null ? _select.GetHashCode() : 0) * 397 ^ _distinct.GetHashCode();
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// The type of WHEN clauses used with CASE expressions
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class WhenClause : SwqlExpression, IWhenClause
    {
        /// <summary>
        /// Both parts are required. The constructor rejects null for either, so Equals can
        /// dereference them directly.
        /// </summary>
        private readonly SwqlExpression whenExpression;
        private readonly SwqlExpression resultExpression;

        /// <summary>
        /// The type defaults to the default TypeInformation. Unlike UnaryExpression, nothing is
        /// inferred from the result expression when it is omitted.
        /// </summary>
        public WhenClause(SwqlExpression whenExpression, SwqlExpression resultExpression, Utility.TypeInformation type = default)
            : base(ExpressionKind.WhenClause, type)
        {
            if (whenExpression == null)
            {
                throw new ArgumentNullException("whenExpression");
            }
            if (resultExpression == null)
            {
                throw new ArgumentNullException("resultExpression");
            }

            this.whenExpression = whenExpression;
            this.resultExpression = resultExpression;
        }

        public SwqlExpression WhenExpression { get { return whenExpression; } }
        ISwqlExpression IWhenClause.WhenExpression { get { return WhenExpression; } }

        public SwqlExpression ResultExpression { get { return resultExpression; } }
        ISwqlExpression IWhenClause.ResultExpression { get { return ResultExpression; } }

        /// <summary>
        /// This prints "WHEN &lt;condition&gt; THEN &lt;result&gt;". The operands go through
        /// TextWriter.Write(object), so their ToString output is used rather than their WriteTo.
        /// </summary>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            writer.Write("WHEN ");
            writer.Write(whenExpression);
            writer.Write(" THEN ");
            writer.Write(resultExpression);
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>True if the specified object is equal to the current object, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var that = obj as WhenClause;
            if (that == null) return false;

            // Equality compares the condition and the result only. The base state and the type are
            // not part of it, which matches GetHashCode.
            return whenExpression.Equals(that.whenExpression)
                && resultExpression.Equals(that.ResultExpression);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="object"/>.</returns>
        public override int GetHashCode()
        {
            return (whenExpression != null ? whenExpression.GetHashCode() : 0) * 397 ^ (resultExpression != null ? resultExpression.GetHashCode() : 0);
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// Defines a where clause expression
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class WhereClause : SwqlExpression, IWhereClause
    {
        /// <summary>
        /// A null expression is the "no WHERE" state. The parameterless constructor produces it,
        /// and IsDefined reports it.
        /// </summary>
        readonly SwqlExpression _expression;

        /// <summary>
        /// Gets the where expression
        /// </summary>
        public SwqlExpression Expression { get { return _expression; } }

        ISwqlExpression IWhereClause.Expression { get { return Expression; } }

        /// <summary>
        /// Gets a value indicating if a <see cref="WhereClause"/> has been defined.
        /// </summary>
        public bool IsDefined { get { return _expression != null; } }

        /// <summary>
        /// Initializes a <see cref="WhereClause"/> object.
        /// </summary>
        public WhereClause()
            : base(ExpressionKind.Where)
        { }

        /// <summary>
        /// Initializes a <see cref="WhereClause"/> object with the given <paramref name="expr">expression</paramref>.
        /// </summary>
        /// <param name="expr">the <see cref="SwqlExpression">expression</see></param>
        public WhereClause(SwqlExpression expr)
            : base(ExpressionKind.Where)
        {
            _expression = expr;
        }


        /// <summary>
        /// An undefined WHERE contributes no entity reference of its own.
        /// </summary>
        internal override bool ReferencesEntity(string path)
        {
            if (IsDefined && _expression.ReferencesEntity(path))
                return true;

            return base.ReferencesEntity(path);
        }

        /// <summary>
        /// Writes a debugging string representation with proper whitespace
        /// to the provided <see cref="T:System.IO.TextWriter"/> writer.
        /// </summary>
        /// <param name="writer">The writer to receive the debug string.</param>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            // An empty clause writes nothing at all, not even the keyword. Callers can therefore
            // write every statement's WHERE unconditionally.
            if (!IsDefined)
                return;

            writer.Write("WHERE");
            writer.Write(" ");
            _expression.WriteTo(writer);
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. 
        ///                 </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var that = obj as WhereClause;
            if (that == null) return false;

            // Equal base state is required first. Two undefined clauses are equal, and a defined
            // clause never equals an undefined one.
            return base.Equals(that) ? _expression == null ? that._expression == null : _expression.Equals(that._expression) : false;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // Every undefined clause hashes to 0, consistent with Equals treating all of them as
            // equal.
            return _expression == null ? 0 : _expression.GetHashCode();
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            visitor.Visit(this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }

            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// Defines a with allfeatures clause expression
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class WithAllFeaturesClause : WithClause, IWithAllFeaturesClause
    {
        /// <summary>
        /// This is the keyword that WithClause.FromString matches case-insensitively to build this
        /// clause.
        /// </summary>
        public const string Token = "ALLFEATURES";

        public WithAllFeaturesClause() : base(ExpressionKind.WithAllFeatures) { }

        /// <summary>
        /// Writes a debugging string representation with proper whitespace
        /// to the provided <see cref="System.IO.TextWriter">writer</see>.
        /// </summary>
        /// <param name="writer">The writer to receive the debug string.</param>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            // The output ends with a trailing space, so the next written clause is separated from
            // this one.
            writer.Write("WITH ALLFEATURES ");
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object  is equal to the current object; 
        /// otherwise. <see langword="false" />
        /// </returns>
        public override bool Equals(object obj)
        {
            // The clause carries no state, so any two instances are equal.
            return obj is WithAllFeaturesClause;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // The this reference is cast to ISwqlExpression, so the general overload is chosen
            // rather than a WithAllFeaturesClause-specific one. On the generic visitor base that
            // reaches Visit(SwqlExpression).
            visitor.Visit((ISwqlExpression)this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            // No null check is made here, so a null visitor surfaces as NullReferenceException
            // rather than ArgumentNullException.
            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods
    }

    /// <summary>
    /// This is the common base for the WITH options. FromString turns a WITH keyword and its
    /// optional parameter into the matching subclass.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal abstract class WithClause : SwqlExpression, IWithClause
    {
        protected WithClause(ExpressionKind type) : base(type)
        {
        }

        /// <summary>
        /// Keywords are compared case-insensitively, in the order shown. QUERYPLAN rejects any
        /// parameter. GRANULARITY requires the parameter to already be a WithGranularityClause.
        /// NOLOCK, SCHEMAONLY and ALLFEATURES ignore the parameter. A null type throws
        /// NullReferenceException on the first comparison.
        /// </summary>
        public static WithClause FromString(string type, WithClause parameter)
        {
            if (type.Equals("QUERYPLAN", StringComparison.OrdinalIgnoreCase) && VerifyNoParameter(parameter))
                return new WithQueryPlanClause();
            if (type.Equals("NOLOCK", StringComparison.OrdinalIgnoreCase))
                return new WithNoLockClause();
            if (type.Equals("SCHEMAONLY", StringComparison.OrdinalIgnoreCase))
                return new WithSchemaOnlyClause();
            // The parameter itself is returned as the clause, so the keyword only selects the
            // check.
            if (type.Equals("GRANULARITY", StringComparison.OrdinalIgnoreCase))
                return VerifyParameter<WithGranularityClause>(parameter);
            if (type.Equals("ALLFEATURES", StringComparison.OrdinalIgnoreCase))
                return new WithAllFeaturesClause();
            // All other WITH clauses are treated as PRAGMAs
            return new WithPragmaClause(type);
        }

        /// <summary>
        /// This throws InvalidOperationException naming the unexpected parameter. It never returns
        /// false.
        /// </summary>
        private static bool VerifyNoParameter(ISwqlExpression parameter)
        {
            if (parameter != null)
                throw new InvalidOperationException(
                    string.Format("Syntax error, unexpected {0}", parameter));
            return true;
        }

        /// <summary>
        /// Null or a parameter of the wrong type both fail the as-cast and raise the same syntax
        /// error, which names the expected type.
        /// </summary>
        private static T VerifyParameter<T>(ISwqlExpression parameter) where T : class
        {
            var expression = parameter as T;
            if (expression == null)
                throw new InvalidOperationException(
                    string.Format("Syntax error, unexpected {0}, expected {1}", 
                    parameter, typeof(T).Name));
            return expression;
        }
    }

    /// <summary>
    /// Defines a with filter on clause expression
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    internal class WithFilterOnClause : WithClause, IWithFilterOnClause
    {
        /// <summary>
        /// Both parts are required and fixed at construction. Equals and GetHashCode dereference
        /// them directly.
        /// </summary>
        public EntityExpression Entity { get; }

        public SwqlExpression FilterCondition { get; }

        public WithFilterOnClause(EntityExpression entity, SwqlExpression filterCondition) : base(ExpressionKind.WithFilterOn)
        {
            Entity = entity ?? throw new ArgumentNullException("entity");
            FilterCondition = filterCondition ?? throw new ArgumentNullException("filterCondition");
        }

        /// <summary>
        /// Writes a debugging string representation with proper whitespace
        /// to the provided <see cref="System.IO.TextWriter">writer</see>.
        /// </summary>
        /// <param name="writer">The writer to receive the debug string.</param>
        public override void WriteTo(System.IO.TextWriter writer)
        {
            // This prints "WITH FILTER ON <entity> <condition>", with the parts separated by
            // single spaces.
            writer.Write("WITH FILTER ON ");
            Entity.WriteTo(writer);
            writer.Write(" ");
            FilterCondition.WriteTo(writer);
        }

        #region Operators

        /// <summary>
        /// Determines whether the specified <see cref="Object"/> is equal to the current <see cref="Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// <see langword="true" /> if the specified object  is equal to the current object; 
        /// otherwise. <see langword="false" />
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as WithFilterOnClause);
        }

        /// <summary>
        /// Equality needs matching base state, an equal entity and an equal condition. The hash
        /// covers the entity and the condition.
        /// </summary>
        private bool Equals(WithFilterOnClause other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return base.Equals(other) &&
                   Entity.Equals(other.Entity) &&
                   FilterCondition.Equals(other.FilterCondition);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            return Entity.GetHashCode() * 397 ^ FilterCondition.GetHashCode();
        }

        #endregion Operators

        #region Visitor Accept Methods

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // A null visitor is checked through the utility helper. The cast to ISwqlExpression
            // routes the call to the general overload, as in WithAllFeaturesClause.
            ArgumentCheck.NotNull(visitor, "visitor");
            visitor.Visit((ISwqlExpression)this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <typeparam name="T">the type returned by the visitor</typeparam>
        /// <param name="visitor">The visitor.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">if <paramref name="visitor"/> is <see langword="null"/>.</exception>
        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            ArgumentCheck.NotNull(visitor, "visitor");
            return visitor.Visit(this);
        }

        #endregion Visitor Accept Methods

        /// <summary>
        /// The explicit interface members expose the concrete properties under their interface
        /// types.
        /// </summary>
        IEntityExpression IWithFilterOnClause.Entity
        { get { return Entity; } }

        ISwqlExpression IWithFilterOnClause.FilterCondition
        { get { return FilterCondition; } }
    }
}
