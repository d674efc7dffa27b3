/*
 * Compares query expressions by structure instead of by reference, as an
 * IEqualityComparer<IExpression>. Equals hands both sides to a private visitor.
 * AreExpressionsEqual first rejects pairs whose kind or result type differ. It then lets the
 * tested expression's Accept pick the Visit overload for that expression's own kind, and that
 * overload checks that the template has the same shape, recursing into children through
 * AreExpressionsEqual. Lists of children are compared in order with this same comparer. The
 * comparer holds no state, so one shared Instance serves every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Data.SWQL;

namespace ValteMex.Data.Query.Expressions
{
    internal sealed class ExpressionComparer : IEqualityComparer<IExpression>
    {
        /// <summary>
        /// The private constructor makes this field the only instance.
        /// </summary>
        public static readonly ExpressionComparer Instance = new ExpressionComparer();

        private ExpressionComparer()
        {
        }

        public bool Equals(IExpression x, IExpression y)
        {
            return EqualityComparerVisitor.AreExpressionsEqual(x, y);
        }

        public int GetHashCode(IExpression obj)
        {
            // Only the runtime type, the result type and the expression kind go into the hash, so
            // expressions that differ only in operands, operators or values share a hash and are
            // told apart by Equals.
            return obj.GetType().GetHashCode() ^ (obj.Type.GetHashCode() * 227) ^ (obj.ExpressionType.GetHashCode() * 499);
        }

        // Don't call the Accept method on an expression directly here - this will cause infinite recursion, since
        // Accept in turn calls specialized methods on this object, and you'll end up in a loop
        // Instead, use the AreExpressionsEqual static method
        private class EqualityComparerVisitor : QueryExpressionVisitor<bool>
        {
            /// <summary>
            /// The expression that the visited node is compared against; the visited node fixes the
            /// kind, and the template must match it.
            /// </summary>
            private readonly IExpression template;

            private EqualityComparerVisitor(IExpression template)
            {
                this.template = template;
            }

            // Handles comparing expressions to see if
            // they are equal to each other
            public static bool AreExpressionsEqual(IExpression template, IExpression tested)
            {
                // Basic equality tests
                if (ReferenceEquals(template, tested))
                {
                    // This also covers the case where both sides are null.
                    return true;
                }                
                if (template == null || tested == null)
                {
                    return false;
                }

                // A cheap rejection before dispatch: expressions whose kinds or result types
                // differ are never equal, whatever their contents.
                if (tested.ExpressionType != template.ExpressionType || tested.Type != template.Type)
                {
                    return false;
                }                

                // The tested side's Accept chooses the overload, and the new visitor holds the
                // template so that overload can cast it and inspect it.
                return tested.Accept(new EqualityComparerVisitor(template));
            }

            public override bool Visit(ArithmeticExpression expr)
            {
                // Operators must match and both operands are compared by position, so a + b and b
                // + a count as different.
                return template is ArithmeticExpression otherExpr &&
                    otherExpr.Operator == expr.Operator &&
                    AreExpressionsEqual(otherExpr.LeftOperand, expr.LeftOperand) &&
                    AreExpressionsEqual(otherExpr.RightOperand, expr.RightOperand);
            }

            public override bool Visit(BaseFunctionExpression expr)
            {
                if (template is BaseFunctionExpression otherExpr && otherExpr.FunctionType == expr.FunctionType)
                {
                    // For Custom functions, we also need to compare the functions names
                    if (otherExpr.FunctionType == FunctionExpressionType.Custom)
                    {
                        // Custom functions share one FunctionType, so the name tells them apart,
                        // ignoring case: MyFunc and myfunc match.
                        if (!string.Equals(otherExpr.Name, expr.Name, StringComparison.OrdinalIgnoreCase))
                            return false;
                    }

                    // Arguments are compared pairwise in order, and lists of different lengths are
                    // unequal.
                    return otherExpr.ArgumentExpressions.SequenceEqual(expr.ArgumentExpressions, (IEqualityComparer<IExpression>)ExpressionComparer.Instance);
                }
                return false;
            }

            public override bool Visit(ColumnExpression expr)
            {
                // Columns match only when both references point at the very same parent and
                // property objects; the same property reached through two distinct parent objects
                // does not match.
                return template is ColumnExpression columnExpr && SemanticCompare(columnExpr.PropertyRef, expr.PropertyRef);
            }

            private static bool SemanticCompare(IPropertyReference propertyRef1, IPropertyReference propertyRef2)
            {
                return ReferenceEquals(propertyRef1.Parent, propertyRef2.Parent)
                    && ReferenceEquals(propertyRef1.Property, propertyRef2.Property);
            }

            public override bool Visit(ComparisonExpression expr)
            {
                return template is ComparisonExpression otherExpr &&
                    otherExpr.Operator == expr.Operator &&
                    AreExpressionsEqual(otherExpr.LeftOperand, expr.LeftOperand) &&
                    AreExpressionsEqual(otherExpr.RightOperand, expr.RightOperand);
            }

            /// <summary>
            /// A node sent to the base overload compares unequal unless both sides are the same
            /// object, which ReferenceEquals catches earlier.
            /// </summary>
            public override bool Visit(Expression expr)
            {
                return false;
            }

            public override bool Visit(IsAExpression expr)
            {
                return template is IsAExpression otherExpr &&
                    AreExpressionsEqual(otherExpr.LeftOperand, expr.LeftOperand) &&
                    AreExpressionsEqual(otherExpr.RightOperand, expr.RightOperand);
            }

            public override bool Visit(LogicalExpression expr)
            {
                return template is LogicalExpression otherExpr &&
                    otherExpr.Connector == expr.Connector &&
                    AreExpressionsEqual(otherExpr.LeftOperand, expr.LeftOperand) &&
                    AreExpressionsEqual(otherExpr.RightOperand, expr.RightOperand);
            }

            public override bool Visit(NullExpression expr)
            {
                // Null literals carry no data, so any two match once their kind and type agree.
                return template is NullExpression;
            }

            public override bool Visit<SType>(ScalarExpression<SType> expr)
            {
                // The template must be a scalar of the same SType, and the values are compared
                // with that type's default equality, so string scalars compare case-sensitively.
                return template is ScalarExpression<SType> otherExpr && EqualityComparer<SType>.Default.Equals(otherExpr.Value, expr.Value);
            }

            public override bool Visit(TextExpression expr)
            {
                return template is TextExpression otherExpr &&
                    otherExpr.Operator == expr.Operator &&
                    AreExpressionsEqual(otherExpr.LeftOperand, expr.LeftOperand) &&
                    AreExpressionsEqual(otherExpr.RightOperand, expr.RightOperand);
            }

            public override bool Visit(UnaryExpression expr)
            {
                return template is UnaryExpression otherExpr &&
                    otherExpr.Operator == expr.Operator &&
                    AreExpressionsEqual(otherExpr.Operand, expr.Operand);
            }

            public override bool Visit(AggregateExpression expr)
            {
                // Only the aggregate type and the argument are compared.
                return template is AggregateExpression otherExpr &&
                    otherExpr.AggregateType == expr.AggregateType &&
                    AreExpressionsEqual(otherExpr.Argument, expr.Argument);
            }

            public override bool Visit(ExpressionListExpression expr)
            {
                return template is ExpressionListExpression otherExpr && otherExpr.Expressions.SequenceEqual(expr.Expressions, (IEqualityComparer<IExpression>)ExpressionComparer.Instance);
            }

            public override bool Visit(ParameterExpression expr)
            {
                // Parameter names, like field names below, are compared ignoring case, so Id and
                // id match.
                return template is ParameterExpression otherExpr && string.Equals(otherExpr.Name, expr.Name, StringComparison.OrdinalIgnoreCase);
            }

            public override bool Visit(SearchedCaseExpression expr)
            {
                // When clauses must match in number and order, and ElseExpression may be null on
                // both sides, which AreExpressionsEqual treats as equal.
                return template is SearchedCaseExpression otherExpr &&
                    otherExpr.WhenClauses.SequenceEqual(expr.WhenClauses, (IEqualityComparer<IExpression>)ExpressionComparer.Instance) &&
                    AreExpressionsEqual(otherExpr.ElseExpression, expr.ElseExpression);
            }

            public override bool Visit(SimpleCaseExpression expr)
            {
                return template is SimpleCaseExpression otherExpr &&
                    AreExpressionsEqual(otherExpr.InputExpression, expr.InputExpression) &&
                    otherExpr.WhenClauses.SequenceEqual(expr.WhenClauses, (IEqualityComparer<IExpression>)ExpressionComparer.Instance) &&
                    AreExpressionsEqual(otherExpr.ElseExpression, expr.ElseExpression);
            }

            public override bool Visit(FieldExpression expr)
            {
                return template is FieldExpression otherExpr && string.Equals(otherExpr.FieldName, expr.FieldName, StringComparison.OrdinalIgnoreCase);
            }

            public override bool Visit(SearchedCaseExpression.WhenClause expr)
            {
                return template is SearchedCaseExpression.WhenClause otherExpr &&
                    AreExpressionsEqual(otherExpr.WhenExpression, expr.WhenExpression) &&
                    AreExpressionsEqual(otherExpr.ResultExpression, expr.ResultExpression);
            }
        }
    }
}
