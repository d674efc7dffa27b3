/*
 * Models an ORDER BY clause as an ordered list of sort columns plus an optional row-window clause,
 * and renders, compares and visits it as one expression node. The column list is copied once at
 * construction and exposed only through a lazily created read-only view, so its order and contents
 * stay fixed for the node's life. Text output, entity-reference checks, equality and hashing all
 * walk the columns in order and then consider the row window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class OrderByClause : SwqlExpression, IOrderByClause
    {
        /// <summary>
        /// Copied from the caller's sequence in the constructor; no member here adds to or removes
        /// from it afterward.
        /// </summary>
        private readonly List<OrderByColumn> _columns;

        private System.Collections.ObjectModel.ReadOnlyCollection<OrderByColumn> _columnsRO;

        public System.Collections.ObjectModel.ReadOnlyCollection<OrderByColumn> Columns
        {
            get
            {
                // The read-only wrapper is created on first access and then reused, so every
                // caller sees the same view over _columns.
                if (_columnsRO == null)
                {
                    _columnsRO = _columns.AsReadOnly();
                }
                return _columnsRO;
            }
        }

        IEnumerable<IOrderByColumn> IOrderByClause.Columns => Columns;

        /// <summary>
        /// An empty column list means no ORDER BY text is emitted at all.
        /// </summary>
        public bool IsDefined => _columns.Count > 0;

        public WithRowWindowClause RowWindow { get; private set; }

        IWithRowWindowClause IOrderByClause.RowWindow => RowWindow;

        /// <summary>
        /// Starts with no columns, so IsDefined is false and WriteTo writes nothing.
        /// </summary>
        internal OrderByClause() : this(new List<OrderByColumn>())
        {
        }


        public OrderByClause(IEnumerable<OrderByColumn> columns) : base(ExpressionKind.OrderBy)
        {
            _columns = new List<OrderByColumn>(columns);
        }


        public OrderByClause(IEnumerable<OrderByColumn> columns, WithRowWindowClause rowWindowClause) : this(columns)
        {
            RowWindow = rowWindowClause;
        }

        internal override bool ReferencesEntity(string path)
        {
            // Returns true as soon as any column references the path; otherwise the base check
            // decides.
            if (_columns.Count > 0)
            {
                foreach (OrderByColumn col in Columns)
                {
                    if (col.ReferencesEntity(path))
                    {
                        return true;
                    }
                }
            }
            return base.ReferencesEntity(path);
        }

        public override void WriteTo(TextWriter writer)
        {
            // An empty clause writes nothing, even when a row window is present, because the row
            // window is only written after the column list.
            if (!IsDefined)
            {
                return;
            }

            writer.Write("ORDER BY ");
            bool first = true;
            // Columns are joined with ", "; for columns a ASC and b DESC this gives "ORDER BY a
            // ASC, b DESC", followed by a space and the row window text if one is set.
            foreach (OrderByColumn col in Columns)
            {
                if (!first) writer.Write(", ");
                col.WriteTo(writer);
                first = false;
            }

            if (RowWindow != null)
            {
                writer.Write(" ");
                RowWindow.WriteTo(writer);
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var expression = obj as OrderByClause;

            if (expression == null)
            {
                return false;
            }

            // Clauses with different column counts are unequal before any column is compared.
            var result = base.Equals(expression) && this.Columns.Count == expression.Columns.Count;

            if (result)
            {

                for (int i = 0; i < this.Columns.Count; i++)
                {
                    result = result && Columns[i].Equals(expression.Columns[i]);

                    if (!result)
                    {
                        return result;
                    }
                }

                // Row windows match when both are null or when this one's Equals accepts the
                // other's.
                result = RowWindow == null ? expression.RowWindow == null : RowWindow.Equals(expression.RowWindow);
            }

            return result;
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            foreach (OrderByColumn col in this.Columns)
            {
                // Folds column hashes in order with the multiplier 397, so the same columns in a
                // different order usually hash differently, in step with the order-sensitive
                // Equals.
                hashCode = (hashCode*397) ^ (col != null ? col.GetHashCode() : 0);
            }

            return (hashCode*397) ^ (RowWindow != null ? RowWindow.GetHashCode() : 0);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // Passes this node to the visitor's Visit overload for OrderByClause; a null visitor
            // throws.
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
