/*
 * Prunes a SWQL condition down to the parts that reference a chosen set of aliases (include) or
 * avoid them (exclude). Entity references are kept or dropped by their parent alias, and the
 * binary and unary handlers rebuild the tree around what survives. AND and OR keep whichever side
 * remains, while any other binary operator is dropped unless both operands survive. Datetime
 * literals become invariant-culture strings, and ToUtc calls are replaced by their filtered first
 * argument.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Query.Optimizer
{
    internal class ExpressionFilter : DefaultSwqlExpressionVisitorOfT<SwqlExpression>
    {
        readonly HashSet<string> _targetRefs;
        readonly bool _include;

        protected ExpressionFilter(HashSet<string> targetRefs, bool include) // use static Filter method instead
        {
            _targetRefs = targetRefs;
            _include = include;
        }

        internal static T Filter<T>(SwqlExpression expression, bool include, IEnumerable<string> targetRefs) where T : SwqlExpression
        {
            if (targetRefs == null)
                throw new ArgumentNullException("targetRefs");

            return Filter<T>(expression, include, new HashSet<string>(targetRefs));
        }

        internal static T Filter<T>(SwqlExpression expression, bool include, params string[] targetRefs) where T : SwqlExpression
        {
            return Filter<T>(expression, include, new HashSet<string>(targetRefs));
        }

        internal static T Filter<T>(SwqlExpression expression, bool include, HashSet<string> targetRefs) where T : SwqlExpression
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            if (targetRefs == null)
                throw new ArgumentNullException("targetRefs");

            var filter = new ExpressionFilter(targetRefs, include);
            // A null result means nothing survived, and the cast to T then yields null; a non-null
            // result of another type throws.
            return (T)expression.Accept(filter);
        }

        internal override SwqlExpression Visit(EntityExpression entityExpression)
        {
            // References with no property ref, or a computed one, are always dropped.
            if (entityExpression.PropertyRef != null && entityExpression.PropertyRef.Kind != PropertyRefKind.ComputedExpression)
            {
                // && binds tighter than ||, so the reference is kept when its membership in
                // targetRefs matches the include flag.
                if (_include && _targetRefs.Contains(entityExpression.PropertyRef.Parent.Alias) ||
                    !_include && !_targetRefs.Contains(entityExpression.PropertyRef.Parent.Alias))
                {
                    return entityExpression;
                }
            }
            return null;
        }

        internal override SwqlExpression Visit(SelectStatement statement)
        {
            // Subqueries pass through whole and are never filtered.
            return statement;
        }

        internal override SwqlExpression Visit(BinaryExpression binaryExpression)
        {
            SwqlExpression leftResult = binaryExpression.Left.Accept(this);
            SwqlExpression rightResult = binaryExpression.Right.Accept(this);
            if (leftResult == null && rightResult == null)
            {
                return null;
            }
            // Example with include {a}: in 'a.X = 1 AND b.Y = 2', the comparison 'b.Y = 2' loses
            // its left side and is dropped, so the AND reduces to 'a.X = 1'. Constants are never
            // dropped, so a comparison survives only if its entity operands do.
            if (binaryExpression.ExpressionKind != ExpressionKind.Or && binaryExpression.ExpressionKind != ExpressionKind.And)
            {
                if (leftResult == null || rightResult == null)
                {
                    return null;
                }
            }
            if (leftResult == null)
            {
                return rightResult;
            }
            if (rightResult == null)
            {
                return leftResult;
            }
            // Reuses the original node when neither side changed, avoiding a needless copy.
            if (leftResult == binaryExpression.Left && rightResult == binaryExpression.Right)
            {
                return binaryExpression;
            }
            return new BinaryExpression(binaryExpression.ExpressionKind, leftResult, rightResult, binaryExpression.Negate);
        }

        // convert datetime literals to string to prevent regional formatting
        internal override SwqlExpression Visit(ConstantExpression literal)
        {
            if (ValueType.DateTime == literal.Type)
            {
                // The literal must be in round-trip ('o') format, otherwise ParseExact throws
                // FormatException; AdjustToUniversal converts any offset to UTC.
                var utc = DateTime.ParseExact(
                    literal.Value, "o", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);

                string utcDateTimeString = utc.ToString(CultureInfo.InvariantCulture);

                return ConstantExpression.Make(ValueType.String, utcDateTimeString);
            }

            return literal;
        }

        internal override SwqlExpression Visit(UnaryExpression unary)
        {
            SwqlExpression visit = unary.Expression.Accept(this);
            // As for binary nodes, an unchanged operand reuses the node; a filtered one is rebuilt.
            return visit == null ? null : visit == unary.Expression ? unary : new UnaryExpression(unary.Operator, visit, unary.ResultType);
        }

        internal override SwqlExpression Visit(FunctionCallExpression function)
        {
            if ("ToUtc".Equals(function.FunctionName, StringComparison.OrdinalIgnoreCase))
            {
                // ToUtc is unwrapped: only its first parameter is filtered and returned.
                return function.Parameters[0].Accept(this);                
            }
            return base.Visit(function);
        }
    }
}
