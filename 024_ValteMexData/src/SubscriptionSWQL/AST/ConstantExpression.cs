/*
 * Represents a literal value whose text is converted to a typed IComparable according to a
 * ValueType. Extra constructors take int, double or string values that are already typed.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public class ConstantExpression : Expression
    {
        /// <summary>
        /// Used by subclasses such as NullConstantExpression; nothing is assigned, so Value stays
        /// null.
        /// </summary>
        protected ConstantExpression()
        {
        }

        public ConstantExpression(ValueType type, string value)
        {
            ValueType = type;
            Value = GetValue(type, value);
        }

        /// <summary>
        /// Returns the converted value, or throws InvalidCastException naming the text and the
        /// type. Text that fails to parse, and any ValueType without a case here, both reach the
        /// throw.
        /// </summary>
        private static IComparable GetValue( ValueType type, string value )
        {
            switch ( type )
            {
                // An int is tried first and a long only if that fails. So 42 becomes an int, while
                // 3000000000, beyond the int range, becomes a long.
                case ValueType.Int:
                    int intValue;
                    if ( int.TryParse(value, out intValue) )
                        return intValue;

                    long longValue;
                    if (long.TryParse(value, out longValue))
                        return longValue;
                    break;
                case ValueType.String:
                    return value;
                case ValueType.Float:
                    float floatValue;
                    // Parsing uses the invariant culture and allows thousands separators, so
                    // 1,234.5 gives the float 1234.5.
                    if ( float.TryParse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out floatValue) )
                        return floatValue;
                    break;
                case ValueType.Boolean:
                    bool booleanValue;
                    // bool.TryParse accepts true or false in any letter case; after that, only the
                    // exact strings 1 and 0 are accepted.
                    if ( bool.TryParse(value, out booleanValue) )
                        return booleanValue;

                    if ( "1".Equals(value) )
                        return true;

                    if ( "0".Equals(value) )
                        return false;

                    break;
                case ValueType.NULL:
                    return null;
                case ValueType.DateTime:
                    DateTime dateTimeValue;
                    if ( DateTime.TryParse(value, out dateTimeValue) )
                        return dateTimeValue;

                    break;
            }
            throw new InvalidCastException( string.Format( "Can't convert [{0}] to {1}", value, type ));
        }

        public ConstantExpression(int value)
        {
            Value = value;
            ValueType = ValueType.Int;
        }

        public ConstantExpression(double value)
        {
            Value = value;
            ValueType = ValueType.Double;
        }

        public ConstantExpression(string value)
        {
            ValueType = ValueType.String;
            Value = value;
        }

        public ValueType ValueType { get; private set; }

        public IComparable Value { get; private set; }

        [DebuggerHidden]
        public override void Accept( ExpressionVisitor expressionVisitor )
        {
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>( ExpressionVisitor<T> expressionVisitor )
        {
            return expressionVisitor.Visit(this);
        }
    }
}
