using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    /// <summary>
    /// SWQL Searched Case Expression
    /// </summary>
    internal class SearchedCaseExpression : Expression, ISearchedCaseExpression
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SearchedCaseExpression"/> class.
        /// </summary>
        /// <param name="whenClauses">When clauses.</param>
        /// <param name="elseExpression">Else expression.</param>
        /// <param name="type">Specific type of the expression.</param>
        public SearchedCaseExpression(IEnumerable<WhenClause> whenClauses, Expression elseExpression, TypeInformation type)
            :base(type, ExpressionType.SearchCase)
        {
            if (whenClauses == null) { throw new ArgumentNullException("whenClauses"); }

            // The sequence is stored as given and enumerated again on every Evaluate and ToString,
            // so it should be a materialized collection.
            this.whenClauses = whenClauses;
            this.elseExpression = elseExpression;
        }

        /// <summary>
        /// Gets the when clauses.
        /// </summary>
        /// <value>The when clauses.</value>
        public IEnumerable<WhenClause> WhenClauses
        {
            get { return whenClauses; }
        }       

        /// <summary>
        /// Gets the when clauses.
        /// </summary>
        /// <value>The when clauses.</value>
        IEnumerable<IWhenClause> ISearchedCaseExpression.WhenClauses
        {
            get {return this.WhenClauses; }
        }

        /// <summary>
        /// Gets the else expression.
        /// </summary>
        /// <value>The else expression.</value>
        public Expression ElseExpression
        {
            get { return elseExpression; }
        }

        /// <summary>
        /// Gets the else expression.
        /// </summary>
        /// <value>The else expression.</value>
        IExpression ISearchedCaseExpression.ElseExpression
        {
            get {return this.ElseExpression; }
        }   

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="tuple">Input tuple.</param>
        /// <returns>Evaluated result.</returns>
        public override object Evaluate(IToople tuple)
        {
            // Clauses are tried in order and the first one whose result is not null wins, so
            // clause order decides overlapping matches. A THEN branch that itself yields null is
            // treated as "no match" and falls through to the next clause.
            foreach (WhenClause clause in whenClauses) {
                object result = clause.Evaluate(tuple);

                if (result != null) {
                    return result;
                }
            }

            // With no clause matching and no ELSE, the result is DBNull rather than null, so
            // callers see a SQL-style NULL.
            if (this.elseExpression == null) {
                return DBNull.Value;
            } else {
                return elseExpression.Evaluate(tuple);
            }
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string.</returns>
        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();

            // No space is written between the input expression and the first clause, or before
            // "ELSE"; the text relies on each clause's own ToString for spacing.
            buffer.Append("CASE ");
            // Hook for the simple CASE form, which writes its input expression here; the base form
            // writes nothing.
            this.ToStringAfterCase(buffer);

            foreach (WhenClause clause in whenClauses) {
                buffer.Append(clause);
            }

            if (this.elseExpression != null) {
                buffer.Append("ELSE ");
                buffer.Append(this.elseExpression);
            }

            buffer.Append(" END");

            return buffer.ToString();
        }

        /// <summary>
        /// Appends the string representation after the 'CASE' part of the 
        /// 'CASE...WHEN....END' .  Intended to be overriden by child classes
        /// </summary>
        /// <param name="buffer">buffer to which to append</param>
        protected virtual void ToStringAfterCase(StringBuilder buffer)
        {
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
        /// A single WHEN ... THEN ... clause.
        /// </summary>
        public class WhenClause : Expression, IWhenClause
        {
            /// <summary>
            /// Gets the when expression.
            /// </summary>
            /// <value>The when expression.</value>
            public Expression WhenExpression { get; private set; }

            /// <summary>
            /// Gets the when expression.
            /// </summary>
            /// <value>The when expression.</value>
            IExpression IWhenClause.WhenExpression
            {
                get {return this.WhenExpression; }
            }

            /// <summary>
            /// Gets the result expression.
            /// </summary>
            /// <value>The result expression.</value>
            IExpression IWhenClause.ResultExpression
            {
                get {return this.ResultExpression; }
            }

            /// <summary>
            /// Gets the result expression.
            /// </summary>
            /// <value>The result expression.</value>
            public Expression ResultExpression { get; private set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="WhenClause"/> class.
            /// </summary>
            /// <param name="whenExpression">When expression.</param>
            /// <param name="resultExpression">Result expression.</param>
            public WhenClause(Expression whenExpression, Expression resultExpression)
                :base(TypeInformation.Void, ExpressionType.When)
            {
                if (whenExpression == null) { throw new ArgumentNullException("whenExpression"); }
                if (resultExpression == null) { throw new ArgumentNullException("resultExpression"); }

                this.WhenExpression = whenExpression;
                this.ResultExpression = resultExpression;
            }

            /// <summary>
            /// Evaluates the expression.
            /// </summary>
            /// <param name="tuple">Input tuple.</param>
            /// <returns>Evaluated result.</returns>
            /// <remarks>Returns null if no change clause matches input tuple.</remarks>
            public override object Evaluate(IToople tuple)
            {
                // Convert.ToBoolean throws on values it cannot convert, such as DBNull, so a NULL
                // condition is checked first and counts as false.
                object condition = this.WhenExpression.Evaluate(tuple);
                if (!(condition is DBNull) && Convert.ToBoolean(condition))
                {
                    return this.ResultExpression.Evaluate(tuple);
                } else {
                    // Null is the "did not match" signal read by SearchedCaseExpression.Evaluate;
                    // it is distinct from DBNull, which a matched branch may return.
                    return null;
                }
            }

            /// <summary>
            /// Type-safe Visitor.
            /// </summary>
            /// <typeparam name="T">Result type of visitor's Visit methods.</typeparam>
            /// <param name="visitor">Visitor.</param>
            /// <returns>Result of visitor's Visit method.</returns>
            public override T Accept<T>(IQueryExpressionVisitor<T> visitor){
                return visitor.Visit(this);
            }

            /// <summary>
            /// Visitor.
            /// </summary>
            /// <param name="visitor">Visitor.</param>
            public override void Accept(IQueryExpressionVisitor visitor){
                visitor.Visit(this);
            }
        }

        /// <summary>
        /// WhenClauses.
        /// </summary>
        protected readonly IEnumerable<WhenClause> whenClauses;

        /// <summary>
        /// Else expression.
        /// </summary>
        protected readonly Expression elseExpression;
    }
}
