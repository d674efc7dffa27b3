/*
 * Evaluates a parsed SWQL filter expression tree to a boolean by visiting each node and returning
 * its value as an object. The static Evaluate wraps a caller-supplied function that resolves
 * entity property references to values. It runs the tree through the visitor and casts the root
 * result to bool, so the root must be a node that yields a boolean. Parameters are read from the
 * current QueryExecutionContext and constants are converted to their inferred types. Binary nodes
 * bring both operands to one common type before comparing them with that type's comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.SWQL.AST;
using ValteMex.Data.Utility;
using TypeHelper = ValteMex.Data.Utility.TypeHelper;

namespace ValteMex.Data.Query.Processor
{
    internal class SwqlExpressionEvaluator : DefaultSwqlExpressionVisitorOfT<object>
    {

        /// <summary>
        /// Supplies the value for each entity reference; it is called once per EntityExpression
        /// visit, so one evaluation may call it several times for the same property.
        /// </summary>
        private readonly Func<EntityExpression, object> valueGetter;

        private SwqlExpressionEvaluator(Func<EntityExpression, object> valueGetter)
        {
            this.valueGetter = valueGetter;
        }

        public static bool Evaluate(SwqlExpression expression
            , Func<EntityExpression, object> valueGetter)
        {
            var swqlEval = new SwqlExpressionEvaluator(valueGetter);

            // The cast throws if the root node yields something other than a boolean, such as a
            // bare constant or entity value.
            return (bool) expression.Accept(swqlEval);
        }

        internal override object Visit(ExpressionListExpression expressionList)
        {
            // The Select is lazy, so item expressions are evaluated only when the result is
            // enumerated, which for In and NotIn happens in the loop over the right operand.
            return expressionList.Expressions.Select(e => e.Accept(this));
        }

        internal override object Visit(ParameterExpression parameterExpression)
        {
            object value;
            // Parameter values are looked up by name in the ambient execution context, so Evaluate
            // needs an active QueryExecutionContext with every referenced parameter set.
            if (!QueryExecutionContext.Current.Parameters.TryGetValue(parameterExpression.Name, out value))
            {
                throw new QueryExecutionException(String.Format("Value not provided for parameter @'{0}'."
                    , parameterExpression.Name));
            }
            return value;
        }

        internal override object Visit(EntityExpression entity)
        {
            return valueGetter(entity);
        }

        internal override object Visit(BinaryExpression binary)
        {
            int comparationResult;
            bool result;

            // Both operands are evaluated before the operator is inspected, so And and Or do not
            // short-circuit: a right side that throws fails the evaluation even when the left side
            // already decides it.
            var l = binary.Left.Accept(this);
            var r = binary.Right.Accept(this);

            var left = GetExpressionType(binary.Left);
            var right = GetExpressionType(binary.Right);

            //for "in" we are not comparing an item with a collection of items so we need to get
            //type of items contained by the collection for further eval
            if (binary.ExpressionKind == ExpressionKind.In || binary.ExpressionKind == ExpressionKind.NotIn)
            {
                if (right.IsArray)
                {
                    right = TypeHelper.GetScalarTypeInformation(right);
                }
            }

            // Both operand types are reduced to one common type whose comparer decides equality
            // and ordering; each operand is converted only when its own type differs from that
            // type.
            var compatible = TypeHelper.GetCompatibleType(left, right);
            var compataor = TypeHelper.GetTypeComparer(compatible);

            var lC = left == compatible ? l : TypeHelper.ChangeType(l, compatible);

            if (binary.ExpressionKind == ExpressionKind.In || binary.ExpressionKind == ExpressionKind.NotIn)
            {
                var hasNull = false;
                var itemFound = false;

                // Each list element is converted to the common type before the comparison; DBNull
                // elements are only recorded and never compared.
                foreach (var rEl in ((IEnumerable) r))
                {
                    if (rEl == DBNull.Value)
                        hasNull = true;
                    else if (compataor.Compare(lC, TypeHelper.ChangeType(rEl, compatible)) == 0)
                        itemFound = true;
                }

                // Example: 2 IN (1, NULL) gives false, 2 NOT IN (1, NULL) also gives false because
                // of the null, and 1 NOT IN (2, 3) gives true.
                result = binary.ExpressionKind == ExpressionKind.In 
                    ? itemFound 
                    : !itemFound && !hasNull; //if left operand doesn't match with any item but at least one of the items is DBNull, result is NULL

                return result;
            }

            if (binary.ExpressionKind == ExpressionKind.And)
            {
                // Both operands must already be boolean values here, otherwise the cast throws.
                result = (bool)l && (bool)r;
                if (binary.Negate)
                {
                    result = !result;
                }
                return result;
            }

            if (binary.ExpressionKind == ExpressionKind.Or)
            {
                result = (bool) l || (bool) r;
                if (binary.Negate)
                {
                    result = !result;
                }
                return result;
            }


            // Only plain comparisons reach this point, so the right operand is converted the same
            // way the left one was.
            var rC = right == compatible ? r : TypeHelper.ChangeType(r, compatible);
            comparationResult = compataor.Compare(lC, rC);

            switch (binary.ExpressionKind)
            {
                case ExpressionKind.Equal:
                case ExpressionKind.In:
                    result = comparationResult == 0;
                    break;
                case ExpressionKind.GreaterThan:
                    result = comparationResult > 0;
                    break;
                case ExpressionKind.GreaterThanEqual:
                    result = comparationResult >= 0;
                    break;
                case ExpressionKind.LessThan:
                    result = comparationResult < 0;
                    break;
                case ExpressionKind.LessThanEqual:
                    result = comparationResult <= 0;
                    break;
                case ExpressionKind.NotEqual:
                case ExpressionKind.NotIn:
                    result = comparationResult != 0;
                    break;
                default:
                    throw new InvalidOperationException("unsupported comparison");
            }

            // Negate inverts the comparison, e.g. a negated GreaterThan of 3 against 5 gives true.
            if (binary.Negate)
            {
                result = !result;
            }

            return result;
        }

        private TypeInformation GetExpressionType(SwqlExpression expression)
        {
            // The order of checks matters: binary nodes always count as boolean, unary nodes use
            // their own result type, and entity references use the conceptual property type
            // instead of ResultType.
            if (expression is BinaryExpression)
            {
                return TypeInformation.Boolean;
            }

            var expr = expression as UnaryExpression;
            if (expr != null)
            {
                return expr.ResultType;
            }

            if (expression.ExpressionKind == ExpressionKind.Entity)
            {
                return ((EntityExpression)expression).PropertyRef.ConceptualPropertyType;
            }

            return expression.ResultType;
        }

        internal override object Visit(ConstantExpression literal)
        {
            // Literals are returned already converted to their inferred type, so the value handed
            // to comparisons carries that type.
            return TypeHelper.ChangeType(literal.Value, literal.InferredType);
        }

        internal override object Visit(UnaryExpression unary)
        {
            var operand = unary.Expression.Accept(this);

            switch (unary.Operator)
            {
                case UnaryOperator.Positive:
                    return operand;
                case UnaryOperator.Negative:
                    // Negation always goes through decimal, so the result is a decimal whatever
                    // the operand's type, and an operand that cannot convert throws.
                    return -Convert.ToDecimal(operand, CultureInfo.InvariantCulture);
                case UnaryOperator.BitwizeNot:
                    // The bitwise complement is taken on a 64-bit integer, so the result is always
                    // a long.
                    return ~Convert.ToInt64(operand, CultureInfo.InvariantCulture);
                case UnaryOperator.IsNull:
                    // Null tests compare the evaluated operand against a null reference only.
                    return operand == null;
                case UnaryOperator.IsNotNull:
                    return operand != null;
                default:
                    throw new InvalidOperationException("unsupported operator");
            }
        }
    }
}
