/*
 * Models a WITH ROWS from TO to clause whose bounds are arbitrary expressions, with an optional
 * flag that asks for total rows. The constructor validates only the bounds that are constant
 * expressions: each must be an Int constant whose parsed value is at least 1. When both bounds are
 * constants, the end must not come before the start. Bounds that are not constants are stored
 * without any check. WriteTo writes each bound through its own WriteTo, and equality and hashing
 * combine both bounds, the flag and the base parts.
 */
using System;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    internal class WithRowWindowClause : WithClause, IWithRowWindowClause
    {
        private readonly SwqlExpression fromRowNumber;
        private readonly SwqlExpression toRowNumber;
        private readonly bool withTotalRows;

        public WithRowWindowClause(SwqlExpression fromRowNumber, SwqlExpression toRowNumber, bool withTotalRows = false)
            : base(ExpressionKind.WithLimitation)
        {
            // These stay null unless the matching bound is a constant. The ordering check further
            // down uses them to tell whether both bounds are known.
            int? startRow = null, endRow = null;

            if (fromRowNumber is ConstantExpression)
            {
                var startingRowExpression = (ConstantExpression)fromRowNumber;
                if (startingRowExpression.Type != ValueType.Int)
                    throw new ArgumentException("Starting row number must be a number.", nameof(fromRowNumber));

                // The constant's value is parsed as an int. Zero or a negative number is rejected
                // next, so row numbers start at 1.
                startRow = int.Parse(startingRowExpression.Value);
                if (startRow <= 0)
                    throw new ArgumentException("Starting row number must be positive.", nameof(fromRowNumber));
            }
            if (toRowNumber is ConstantExpression)
            {
                var endingRowExpression = (ConstantExpression)toRowNumber;
                if (endingRowExpression.Type != ValueType.Int)
                    throw new ArgumentException("Starting row number must be a number.", nameof(toRowNumber));

                endRow = int.Parse(endingRowExpression.Value);
                if (endRow <= 0)
                    throw new ArgumentException("Ending row number must be positive.", nameof(toRowNumber));
            }

            // The order is checked only when both bounds are constants. ROWS 5 TO 3 throws, while
            // ROWS 1 TO 1 is allowed.
            if (startRow != null && endRow != null
                && endRow.Value < startRow.Value)
            {
                throw new ArgumentException("Ending row number must not be less than starting row number.", nameof(toRowNumber));
            }

            this.fromRowNumber = fromRowNumber;
            this.toRowNumber = toRowNumber;
            this.withTotalRows = withTotalRows;
        }

        public SwqlExpression FromRowNumber => fromRowNumber;
        ISwqlExpression IWithRowWindowClause.FromRowNumber => FromRowNumber;
        public SwqlExpression ToRowNumber => toRowNumber;
        ISwqlExpression IWithRowWindowClause.ToRowNumber => ToRowNumber;
        public bool WithTotalRows => withTotalRows;

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));

            return visitor.Visit(this);
        }

        public override void WriteTo(TextWriter writer)
        {
            // For constant bounds 1 and 10 with the flag set, this writes WITH ROWS 1 TO 10 WITH
            // TOTALROWS.
            writer.Write("WITH ROWS ");
            fromRowNumber.WriteTo(writer);
            writer.Write(" TO ");
            toRowNumber.WriteTo(writer);
            if (withTotalRows)
                writer.Write(" WITH TOTALROWS");
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            WithRowWindowClause that = obj as WithRowWindowClause;
            if (that == null)
                return false;

            return base.Equals(that)
                && fromRowNumber.Equals(that.fromRowNumber)
                && toRowNumber.Equals(that.toRowNumber)
                && withTotalRows.Equals(that.withTotalRows);
        }

        public override int GetHashCode()
        {
            // Folds the base hash, both bounds and the flag together, multiplying by 397 between
            // steps so the order of the fields affects the result. A null bound contributes 0.
            return ((((base.GetHashCode() * 397)
                     ^ (fromRowNumber != null ? fromRowNumber.GetHashCode() : 0)
                    ) * 397)
                    ^ (toRowNumber != null ? toRowNumber.GetHashCode() : 0)
                    ) * 397 ^ withTotalRows.GetHashCode();
        }
    }
}
