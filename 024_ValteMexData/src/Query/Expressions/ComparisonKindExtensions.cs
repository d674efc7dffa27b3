/*
 * Maps comparison kinds in two ways. The first gives the kind that keeps a comparison true after
 * its operands are swapped, and the second gives the matching SWQL binary expression kind. The
 * negated forms fold into their plain equivalents, and any other kind, such as In or NotIn, throws
 * InvalidOperationException.
 */
using System;

using ValteMex.Data.SWQL;

namespace ValteMex.Data.Query.Expressions
{
    static class ComparisonKindExtensions
    {
        public static ComparisonKind ForOperandsSwitched(this ComparisonKind @operator)
        {
            switch (@operator)
            {
                case ComparisonKind.Equal:
                case ComparisonKind.NotEqual:
                    // Equality and inequality are symmetric, so swapping the operands keeps the
                    // operator.
                    return @operator;

                case ComparisonKind.Lower:
                    // a < b is the same as b > a, e.g. 3 < 5 becomes 5 > 3.
                    return ComparisonKind.Greater;

                case ComparisonKind.Greater:
                    return ComparisonKind.Lower;

                case ComparisonKind.GreaterOrEqual:
                case ComparisonKind.NotLower:
                    // NotLower is a >= b, which becomes b <= a after the swap.
                    return ComparisonKind.LowerOrEqual;

                case ComparisonKind.LowerOrEqual:
                case ComparisonKind.NotGreater:
                    return ComparisonKind.GreaterOrEqual;

                default:
                    throw new InvalidOperationException(string.Format("Switching for '{0}' operator not supported.", @operator));
            }
        }

        public static ExpressionKind ToSwqlBinaryExpressionKind(this ComparisonKind @operator)
        {
            switch (@operator)
            {
                case ComparisonKind.Equal:
                    return ExpressionKind.Equal;

                case ComparisonKind.NotEqual:
                    return ExpressionKind.NotEqual;

                case ComparisonKind.Lower:
                    return ExpressionKind.LessThan;

                case ComparisonKind.Greater:
                    return ExpressionKind.GreaterThan;

                case ComparisonKind.GreaterOrEqual:
                case ComparisonKind.NotLower:
                    return ExpressionKind.GreaterThanEqual;

                case ComparisonKind.LowerOrEqual:
                case ComparisonKind.NotGreater:
                    return ExpressionKind.LessThanEqual;

                default:
                    // In and NotIn have no SWQL binary kind in this mapping and end up here.
                    throw new InvalidOperationException(string.Format("Switching for '{0}' operator not supported.", @operator));
            }
        }
    }
}
