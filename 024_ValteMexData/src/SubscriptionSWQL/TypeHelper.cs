/*
 * Maps operator tokens to the binary and unary operator enums and back to their printed symbols,
 * and maps integer codes to value types. Token lookups ignore letter case, and any unmatched input
 * throws ArgumentOutOfRangeException.
 */
using System;

using ValteMex.Data.SubscriptionSWQL.AST;

namespace ValteMex.Data.SubscriptionSWQL
{
    /// <summary>
    /// Various reflection-type functionality.
    /// </summary>
    internal static class TypeHelper
    {
        public static Operator GetBinaryOperator(string operatorName)
        {
            // Lower-cased with the invariant culture, so "AND", "And" and "and" all match.
            switch (operatorName.ToLowerInvariant())
            {
                case "and":
                    return Operator.And;
                case "or":
                    return Operator.Or;
                case "=":
                    return Operator.EqualTo;
                case ">":
                    return Operator.GreaterThan;
                case ">=":
                    return Operator.GreaterThanOrEqualTo;
                case "<":
                    return Operator.LessThan;
                case "<=":
                    return Operator.LessThanOrEqualTo;
                // Both spellings parse to NotEqualTo, and GetOperatorSymbol prints that as "<>",
                // so "a != b" comes back out as "a <> b".
                case "!=":
                case "<>":
                    return Operator.NotEqualTo;
                case "like":
                    return Operator.Like;
                // The underscore token maps to NotLike, which prints as the two words "NOT LIKE".
                case "not_like":
                    return Operator.NotLike;
                case "isa":
                    return Operator.IsA;

                default:
                    throw new ArgumentOutOfRangeException("operatorName", operatorName,
                        string.Format("Unrecognized binary operator '{0}'", operatorName));
            }
        }

        public static UnaryOperator GetUnaryOperator(string operatorName)
        {
            switch (operatorName.ToLowerInvariant())
            {
                case "not":
                    return UnaryOperator.Not;
                // The null checks arrive as underscore tokens here but print as "IS NULL" and "IS
                // NOT NULL" with spaces.
                case "is_null":
                    return UnaryOperator.IsNull;
                case "is_not_null":
                    return UnaryOperator.IsNotNull;


                default:
                    throw new ArgumentOutOfRangeException("operatorName", operatorName,
                        string.Format("Unrecognized unary operator '{0}'", operatorName));
            }
        }

        /// <summary>
        /// The printer places these symbols between operands, with one space on each side.
        /// </summary>
        public static string GetOperatorSymbol(this Operator @operator)
        {
            switch (@operator)
            {
                case Operator.And:
                    return "AND";
                case Operator.Or:
                    return "OR";
                case Operator.EqualTo:
                    return "=";
                case Operator.NotEqualTo:
                    return "<>";
                case Operator.LessThan:
                    return "<";
                case Operator.GreaterThan:
                    return ">";
                case Operator.LessThanOrEqualTo:
                    return "<=";
                case Operator.GreaterThanOrEqualTo:
                    return ">=";
                case Operator.Like:
                    return "LIKE";
                case Operator.NotLike:
                    return "NOT LIKE";
                case Operator.IsA:
                    return "ISA";
                default:
                    throw new ArgumentOutOfRangeException("operator", @operator,
                        string.Format("Unknown binary operator '{0}'", @operator));
            }
        }

        /// <summary>
        /// Maps integer type codes to ValueType; any code other than the five listed throws, with
        /// the code itself passed as the exception's parameter name.
        /// </summary>
        internal static ValueType GetValueType(int type)
        {
            switch (type)
            {
                case 47:
                    return ValueType.Int;
                case 46:
                    return ValueType.Float;
                case 24:
                    return ValueType.Identifier;
                case 53:
                    return ValueType.String;
                case 45:
                    return ValueType.NULL;

                default:
                    throw new ArgumentOutOfRangeException(type.ToString());
            }
        }

        /// <summary>
        /// The printer places NOT before its operand and the two IS forms after it.
        /// </summary>
        public static string GetOperatorSymbol(this UnaryOperator @operator)
        {
            switch (@operator)
            {
                case UnaryOperator.Not:
                    return "NOT";
                case UnaryOperator.IsNull:
                    return "IS NULL";
                case UnaryOperator.IsNotNull:
                    return "IS NOT NULL";
                default:
                    throw new ArgumentOutOfRangeException("operator", @operator,
                        string.Format("Unknown unary operator '{0}'", @operator));
            }
        }
    }
}
