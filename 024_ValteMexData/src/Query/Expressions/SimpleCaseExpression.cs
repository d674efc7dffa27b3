using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// SWQL Simple Case Expression
    /// </summary>
    internal class SimpleCaseExpression : SearchedCaseExpression, ISimpleCaseExpression
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleCaseExpression"/> class.
        /// </summary>
        /// <param name="inputExpression">Input expression.</param>
        /// <param name="whenClauses">When clauses.</param>
        /// <param name="elseExpression">Else expression.</param>
        /// <param name="type">Specific type of the expression.</param>
        public SimpleCaseExpression(Expression inputExpression, IEnumerable<WhenClause> whenClauses, Expression elseExpression, TypeInformation type)
            :base(whenClauses, elseExpression, type)
        {
            // Only the input is checked here; the base constructor has already rejected null
            // clauses.
            if (inputExpression == null) { throw new ArgumentNullException("inputExpression"); }
            
            this.inputExpression = inputExpression;
        }

        /// <summary>
        /// Gets the input expression.
        /// </summary>
        /// <value>The input expression.</value>
        public Expression InputExpression
        {
            get {return this.inputExpression; }
        }

        /// <summary>
        /// Gets the input expression.
        /// </summary>
        /// <value>The input expression.</value>
        IExpression ISimpleCaseExpression.InputExpression
        {
            get {return this.InputExpression; }
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="tuple">Input tuple.</param>
        /// <returns>Evaluated result.</returns>
        public override object Evaluate(IToople tuple)
        {
            // The input is evaluated once per row and compared against each WHEN value in order;
            // the first equal value selects its THEN branch.
            object input = inputExpression.Evaluate(tuple);

            foreach (WhenClause clause in whenClauses) {
                object when = clause.WhenExpression.Evaluate(tuple);

                // Numbers of different types are compared by value. A NULL input or WHEN value
                // never matches, following SQL NULL semantics.
                if (ValuesEqual(input, when)) {
                    return clause.ResultExpression.Evaluate(tuple);
                }
            }

            // No WHEN value matched and there is no ELSE, so the result is DBNull.
            if (this.elseExpression == null) {
                return DBNull.Value;
            } else {
                return elseExpression.Evaluate(tuple);
            }
        }

        private static bool ValuesEqual(object left, object right)
        {
            if (left == null || right == null || left is DBNull || right is DBNull) {
                return false;
            }
            if (IsNumeric(left) && IsNumeric(right)) {
                if (left is float || left is double || right is float || right is double) {
                    return Convert.ToDouble(left) == Convert.ToDouble(right);
                }
                return Convert.ToDecimal(left) == Convert.ToDecimal(right);
            }
            return left.Equals(right);
        }

        private static bool IsNumeric(object value)
        {
            if (value.GetType().IsEnum) {
                return false;
            }
            switch (System.Type.GetTypeCode(value.GetType())) {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Appends the string representation after the 'CASE' part of the 
        /// 'CASE...WHEN....END' .  Intended to be overriden by child classes
        /// </summary>
        /// <param name="buffer">buffer to which to append</param>
        protected override void ToStringAfterCase(StringBuilder buffer)
        {
            buffer.Append(this.inputExpression);
        }

        /// <summary>
        /// Type-safe Visitor.
        /// </summary>
        /// <typeparam name="T">Result type of visitor's Visit methods.</typeparam>
        /// <param name="visitor">Visitor.</param>
        /// <returns>Result of visitor's Visit method.</returns>
        [DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor){
            return visitor.Visit(this);
        }

        /// <summary>
        /// Visitor.
        /// </summary>
        /// <param name="visitor">Visitor.</param>
        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor){
            visitor.Visit(this);
        }

        /// <summary>
        /// Input expression
        /// </summary>
        private readonly Expression inputExpression;
    }
}
