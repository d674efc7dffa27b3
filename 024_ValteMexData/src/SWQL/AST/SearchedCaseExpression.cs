/*
 * Holds a CASE expression as an ordered list of WHEN clauses and an optional ELSE result. It
 * writes each part on its own line, compares the ELSE result and then the WHEN clauses in order,
 * and hashes the same parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Expression class for searched case expression.  e.g. CASE x WHEN y THEN z ELSE a
    /// </summary>
    internal class SearchedCaseExpression : SwqlExpression, ISearchedCaseExpression
    {
        /// <summary>
        /// Wraps the caller's list without copying, so later edits to that list appear here.
        /// </summary>
        private readonly ReadOnlyCollection<WhenClause> whenClausesRO; // "when" component of expression
        /// <summary>
        /// May be null, meaning no ELSE branch; Equals, GetHashCode and WriteTo all allow for that.
        /// </summary>
        private readonly SwqlExpression elseExpression; // the else expression result

        public SearchedCaseExpression(IList<WhenClause> whenClauses, SwqlExpression elseExpression, TypeInformation type = new TypeInformation()) : base(ExpressionKind.SearchedCase, type)
        {
            if (whenClauses == null)
            {
                // Only the WHEN list is required; a null ELSE result is accepted.
                throw new ArgumentNullException(nameof(whenClauses));
            }
            this.whenClausesRO = new ReadOnlyCollection<WhenClause>(whenClauses);
            this.elseExpression = elseExpression;
        }

        /// <summary>
        /// Gets the readonly list of WhenClauses.
        /// </summary>
        public ReadOnlyCollection<WhenClause> WhenClauses => this.whenClausesRO;

        IEnumerable<IWhenClause> ISearchedCaseExpression.WhenClauses => WhenClauses;

        public SwqlExpression ElseExpression => this.elseExpression;

        ISwqlExpression ISearchedCaseExpression.ElseExpression => ElseExpression;

        public override void WriteTo(TextWriter writer)
        {
            writer.Write("CASE ");
            foreach (var when in this.WhenClauses)
            {
                writer.WriteLine();
                // TextWriter.Write(object) writes the clause's ToString text rather than calling
                // its WriteTo.
                writer.Write(when);
            }
            // With two WHEN clauses and ELSE x, the output is "CASE ", each clause on its own
            // line, a line break, "ELSE " with x's ToString text and another line break, then
            // "END"; without ELSE, "END" follows the first line break directly.
            writer.WriteLine();
            if (this.elseExpression != null)
            {
                writer.Write("ELSE ");
                writer.WriteLine(this.elseExpression);
            }
            writer.Write("END");
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var expression = obj as SearchedCaseExpression;

            if (expression == null)
            {
                return false;
            }

            // object.Equals treats two null ELSE results as equal and a null against a non-null as
            // unequal.
            var result = base.Equals(expression) && object.Equals(elseExpression, expression.ElseExpression)
                         && this.WhenClauses.Count == expression.WhenClauses.Count;

            if (result)
            {
                for (int i = 0; i < this.WhenClauses.Count; i++)
                {
                    result = result && this.WhenClauses[i].Equals(expression.WhenClauses[i]);

                    if (!result)
                    {
                        // Stops at the first WHEN clause pair that differs.
                        break;
                    }
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            // Seeds the hash with the ELSE result, 0 when absent, then folds each WHEN clause in
            // with the multiplier 397 in order.
            int hashCode = (elseExpression != null ? elseExpression.GetHashCode() : 0);

            if (this.WhenClauses != null)
            {
                foreach (WhenClause clause in this.WhenClauses)
                {
                    hashCode = (hashCode * 397) ^ (clause != null ? clause.GetHashCode() : 0);
                }
            }

            return hashCode;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // Dispatches to the visitor's SearchedCaseExpression overload; a null visitor throws.
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new System.ArgumentNullException(nameof(visitor));
            return visitor.Visit(this);
        }
    }
}
