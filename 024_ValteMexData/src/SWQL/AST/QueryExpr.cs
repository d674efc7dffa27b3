/*
 * Holds a fixed sequence of SELECT statements as one query node, writes them separated by
 * semicolons, and compares or hashes them element by element in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// This is an entry in the AST that appears to only be used in tests and for 
    /// generating strings to help with unit tests (in particular the SWQLUtils.Format method)
    /// </summary>
    internal class QueryExpr : SwqlExpression, IQueryExpr
    {
        /// <summary>
        /// Wraps the list passed to the constructor rather than copying it, so later changes to
        /// that list show through here.
        /// </summary>
        private readonly ReadOnlyCollection<SelectStatement> _selectStatements;

        public ReadOnlyCollection<SelectStatement> SelectStatements => _selectStatements;

        IEnumerable<ISelectStatement> IQueryExpr.SelectStatements => SelectStatements;

        /// <summary>
        /// An empty query writes no text and hashes to 0.
        /// </summary>
        public QueryExpr() : this(new List<SelectStatement>())
        {

        }

        public QueryExpr(IList<SelectStatement> selects) : base(ExpressionKind.Query)
        {
            _selectStatements = new ReadOnlyCollection<SelectStatement>(selects);
        }

        public override void WriteTo(TextWriter writer)
        {
            bool first = true;
            foreach (SelectStatement select in _selectStatements)
            {
                // Each separator goes before the next statement, so statements A and B produce A,
                // then ";" and a line break, then B, with nothing after the last.
                if (!first) writer.WriteLine(";");
                select.WriteTo(writer);
                first = false;
            }
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var expression = obj as QueryExpr;

            if (expression == null)
            {
                return false;
            }

            // Different statement counts make the queries unequal before any statement is
            // compared.
            var result = base.Equals(expression) && this._selectStatements.Count == expression._selectStatements.Count;

            // The loop stops at the first unequal pair.
            for (int i = 0; i < _selectStatements.Count && result; i++)
            {
                if (result)
                {
                    result = result && _selectStatements[i].Equals(expression._selectStatements[i]);
                }
            }

            return result;
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            if (_selectStatements != null)
            {
                foreach (SelectStatement stmt in _selectStatements)
                {
                    // Folds statement hashes with the multiplier 397, so reordering statements
                    // usually changes the hash, in step with the order-sensitive Equals.
                    hashCode = (hashCode * 397) ^ (stmt != null ? stmt.GetHashCode() : 0);
                }
            }

            return hashCode;
        }


        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // Dispatches to the visitor's QueryExpr overload; a null visitor throws.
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
