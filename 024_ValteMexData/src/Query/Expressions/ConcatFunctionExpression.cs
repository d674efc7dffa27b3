/*
 * Implements Concat over two or more arguments. It joins their values as invariant-culture strings
 * and skips any that evaluate to DBNull, so the result is never DBNull.
 */
using System;
using System.Globalization;
using System.Linq;

using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ConcatFunctionExpression : BaseFunctionExpression
    {
        public ConcatFunctionExpression(params IExpression[] expressions)
            : base(FunctionExpressionType.Concat, TypeInformation.String, expressions)
        {
            // Fewer than two arguments are rejected; with two or more, any null argument
            // expression throws.
            if (expressions.Count() > 1)
            {
                foreach (var expresion in expressions)
                {
                    if (expresion == null)
                    {
                        throw new ArgumentNullException("inputExpression");
                    }
                }
            }
            else
            {
                throw new ArgumentException("Concat requires 2 arguments");
            }
        }

        public override string Name
        {
            get
            {
                return "Concat";
            }
        }

        public override object Evaluate(IToople tuple)
        {
            // e.g. "a", DBNull and 1.5 give "a1.5"; when every argument is DBNull, the result is
            // an empty string.
            var result =
                _argumentExpressions.Select(item => item.Evaluate(tuple))
                .Where(value => value != DBNull.Value)
                .Select(value => Convert.ToString(value, CultureInfo.InvariantCulture))
                .ToList();

            return string.Concat(result);
        }
    }
}
