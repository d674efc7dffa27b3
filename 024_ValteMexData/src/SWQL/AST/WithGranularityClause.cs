/*
 * Models a WITH GRANULARITY clause that holds a time span. Create turns a count and a unit letter
 * into seconds through ParseModifier and builds the clause. WriteTo renders the span back as query
 * text. Two clauses are equal when the base parts match and the spans match, and Accept passes the
 * clause to a visitor.
 */
using System;
using System.IO;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    internal class WithGranularityClause : WithClause, IWithGranularityClause
    {
        public const string Token = "GRANULARITY";

        public WithGranularityClause(TimeSpan granularity)
            : base(ExpressionKind.WithGranularity)
        {
            Granularity = granularity;
        }

        public TimeSpan Granularity { get; }

        /// <summary>
        /// Multiplies the count by the seconds in one unit in int arithmetic before converting to a
        /// TimeSpan. For example, 5 with "m" gives 5 * 60 = 300 seconds.
        /// </summary>
        public static WithGranularityClause Create(int number, string modifier)
        {
            int secondsInModifier = ParseModifier(modifier);
            return new WithGranularityClause(TimeSpan.FromSeconds(number * secondsInModifier));
        }

        private static int ParseModifier(string modifier)
        {
            // A missing unit means the count is already in seconds.
            if (modifier == null)
            {
                return 1;
            }

            // Lowercasing first lets "H" and "h" both mean hours. Any letter outside s, m, h, d
            // and w reaches the default branch and throws.
            switch (modifier.ToLower())
            {
                case "s":
                    return 1;
                case "m":
                    return 60;
                case "h":
                    return 60 * 60;
                case "d":
                    return 60 * 60 * 24;
                case "w":
                    return 60 * 60 * 24 * 7;
                default:
                    throw new InvalidOperationException("Invalid granularity modifier: " + modifier);
            }
        }

        public override void WriteTo(TextWriter writer)
        {
            // The span is written in TimeSpan's default format inside quotes, so 300 seconds
            // becomes WITH GRANULARITY '00:05:00' with a trailing space.
            writer.Write($"WITH GRANULARITY '{Granularity}' ");
        }

        public override bool Equals(object obj)
        {
            if (!(obj is WithGranularityClause other))
            {
                return false;
            }

            return base.Equals(other) &&
                   Granularity == other.Granularity;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode() ^ Granularity.GetHashCode();
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            ArgumentCheck.NotNull(visitor, nameof(visitor));
            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            ArgumentCheck.NotNull(visitor, nameof(visitor));
            return visitor.Visit(this);
        }
    }
}
