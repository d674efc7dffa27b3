/*
 * Shares constant nodes by key. The key is a value type and the literal text, optionally with an
 * inferred type, and func builds the node when needed.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL
{
    public interface IConstantExpressionCache
    {
        string GetHitRateMessage();
        /// <summary>
        /// System.Tuple compares by component values, so two separately built keys with the same
        /// type and text count as the same entry.
        /// </summary>
        IConstantExpression GetOrAdd(Tuple<ValueType, string> create, Func<IConstantExpression> func);
        IConstantExpression GetOrAdd(Tuple<ValueType, string, TypeInformation> create, Func<IConstantExpression> func);
    }
}
