/*
 * Represents one ORDER BY entry: a sort expression paired with a direction that defaults to
 * ascending. It writes itself as the expression text followed by ASC or DESC, and equality and
 * hashing cover both the expression and the direction.
 */
using System;
using System.IO;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class OrderByColumn : SwqlExpression, IOrderByColumn
    {
        private readonly SwqlExpression _expression;
        private readonly SortDirection _sortDirection;

        public SwqlExpression Expression => _expression;

        ISwqlExpression IOrderByColumn.Expression => Expression;

        public SortDirection SortDirection => _sortDirection;

        /// <summary>
        /// Omitting the direction sorts ascending.
        /// </summary>
        public OrderByColumn(SwqlExpression expression)
            : this(expression, SortDirection.Ascending)
        {
        }

        public OrderByColumn(SwqlExpression expression, SortDirection direction) : base(ExpressionKind.OrderByItem)
        {
            ExceptionHelper.CheckNotNull(nameof(expression), expression);

            _expression = expression;
            _sortDirection = direction;
        }

        internal override bool ReferencesEntity(string path)
        {
            if (_expression != null)
            {
                if (_expression.ReferencesEntity(path))
                {
                    return true;
                }
            }
            return base.ReferencesEntity(path);
        }

        public override void WriteTo(TextWriter writer)
        {
            Expression.WriteTo(writer);
            // For an expression written as name with Descending this produces "name DESC"; the
            // space is always written before the keyword.
            writer.Write(" " + GetSortDirectionString(SortDirection));
        }

        private static string GetSortDirectionString(SortDirection sort)
        {
            switch (sort)
            {
                case SortDirection.Ascending:
                    return "ASC";
                case SortDirection.Descending:
                    return "DESC";
                default:
                    // Any direction value other than Ascending or Descending makes WriteTo throw
                    // instead of writing text.
                    throw new ArgumentOutOfRangeException(nameof(sort));
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var expression = obj as OrderByColumn;

            if (expression == null)
            {
                return false;
            }

            // Columns are equal only when the base check, the sort expressions and the directions
            // all match; the same expression sorted the other way is not equal.
            return base.Equals(expression)
                   && _expression.Equals(expression._expression)
                   && _sortDirection == expression._sortDirection;
        }

        public override int GetHashCode()
        {
            // Multiplies the expression hash by 397 before the XOR with the direction so both
            // parts affect the result.
            return ((_expression != null ? _expression.GetHashCode() : 0) * 397)
                   ^ _sortDirection.GetHashCode();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            // Hands this node to the visitor's OrderByColumn overload; a null visitor throws.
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
