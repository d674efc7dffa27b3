/*
 * Combines two boolean subexpressions with AND or OR, evaluates them per tuple and renders them
 * back to query text. Evaluate always evaluates the left side and converts it with
 * Convert.ToBoolean, then evaluates the right side only when the result still depends on it. The
 * Accept overloads hand this node to visitors for double dispatch.
 */
#region Using Directives

using System;
using System.Diagnostics;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal class LogicalExpression : BinaryExpression, ILogicalExpression
    {
        /// <summary>
        /// ToString indexes this array by the connector's integer value, so And must map to 0 and
        /// Or to 1.
        /// </summary>
        private static readonly string[] operatorsSymbols = {"AND", "OR"};
        private readonly LogicalConnector connector;

        public LogicalExpression(LogicalConnector connector, Expression lhs, Expression rhs)
            : base(ExpressionType.Logical, lhs, rhs, Utility.TypeInformation.Boolean)
        {
            this.connector = connector;
        }

        public LogicalConnector Connector { get { return connector; } }

        public override object Evaluate(IToople tuple)
        {
            bool left = Convert.ToBoolean( lhs.Evaluate(tuple) );
            switch (connector)
            {
                case LogicalConnector.And:
                    // Short-circuits: when the left side is false, the right side is never
                    // evaluated, so false AND x returns false without touching x.
                    return (!left) ? false : Convert.ToBoolean( rhs.Evaluate(tuple) );
                case LogicalConnector.Or:
                    // The || operator skips evaluating the right side once the left side is true.
                    return left || Convert.ToBoolean( rhs.Evaluate(tuple) );
                default:
                    throw new InvalidOperationException("unsupported expression");
            }
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", lhs.ToString(), operatorsSymbols[(int)connector], rhs.ToString());
        }

        [DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
