/*
 * Provides two base visitors, one that returns nothing and one that returns a value, in which
 * every specific Visit overload does no work. The void visitor ignores each node it is given, and
 * the generic one returns default(T) for each, so a derived visitor can override only the
 * overloads it needs. Neither one walks into child expressions; whichever overload an expression's
 * Accept calls simply returns. In both, the overload that takes the base Expression type is the
 * exception: it throws InvalidOperationException, so a node sent there fails at once and names its
 * runtime type.
 */
using System;

namespace ValteMex.Data.Query.Expressions
{
    internal class DefaultQueryExpressionVisitor : QueryExpressionVisitor
    {
        public override void Visit(ArithmeticExpression expr) { return; }

        public override void Visit(BaseFunctionExpression expr) { return; }

        public override void Visit(ColumnExpression expr) { return; }

        public override void Visit(ComparisonExpression expr) { return; }

        /// <summary>
        /// Throws instead of returning, unlike every other overload here; the message carries the
        /// node's full runtime type name.
        /// </summary>
        public override void Visit(Expression expr)
        {
            throw new InvalidOperationException(string.Format("Visit method not implemeted for type {0}", expr.GetType().FullName));
        }

        public override void Visit(IsAExpression expr) { return; }

        public override void Visit(LogicalExpression expr) { return; }

        public override void Visit(NullExpression expr) { return; }

        /// <summary>
        /// Covers scalar nodes of every SType, so typed constants need no separate overloads.
        /// </summary>
        public override void Visit<SType>(ScalarExpression<SType> expr) { return; }

        public override void Visit(TextExpression expr) { return; }

        public override void Visit(UnaryExpression expr) { return; }

        public override void Visit(AggregateExpression expr) { return; }

        public override void Visit(ExpressionListExpression expr) { return; }

        public override void Visit(ParameterExpression expr) { return; }

        public override void Visit(SearchedCaseExpression expr) { return; }

        public override void Visit(SimpleCaseExpression expr) { return; }

        public override void Visit(SearchedCaseExpression.WhenClause expr) { return; }

        public override void Visit(FieldExpression expr) { return; }
    }

    /// <summary>
    /// Each overload goes through VisitDefault, so with bool results every node gives false, and
    /// with reference types every node gives null.
    /// </summary>
    internal class DefaultQueryExpressionVisitor<T> : QueryExpressionVisitor<T>
    {        
        public override T Visit(ArithmeticExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(BaseFunctionExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(ColumnExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(ComparisonExpression expr)
        {
            return VisitDefault(expr);
        }

        public override T Visit(Expression expr)
        {
            throw new InvalidOperationException(string.Format("Visit method not implemtend for type {0}", expr.GetType().FullName));
        }
        public override T Visit(IsAExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(LogicalExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(NullExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit<SType>(ScalarExpression<SType> expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(TextExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(UnaryExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(AggregateExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(ExpressionListExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(ParameterExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(SearchedCaseExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(SimpleCaseExpression expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(SearchedCaseExpression.WhenClause expr)
        {
            return VisitDefault(expr);
        }
        public override T Visit(FieldExpression expr)
        {
            return VisitDefault(expr);
        }
        /// <summary>
        /// Takes the node only so that every overload can share one call; the node itself is never
        /// read.
        /// </summary>
        private T VisitDefault(Expression expr)
        {
            return default(T);
        }
    }
}
