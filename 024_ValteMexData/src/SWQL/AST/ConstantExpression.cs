/*
 * Represents a literal in a query as its source text plus a ValueType, and infers a result type
 * from the text. Numeric literals are checked when the node is built. Floats become Double,
 * integers become Int or Long depending on their range, and text that parses as neither throws a
 * FormatException. The Make methods draw instances from ParseTreeFacade.ConstantExpressionCache
 * keyed by type and value. WriteTo renders the literal as query text, while ToString returns the
 * raw value.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using ValteMex.Data.SWQL.ParseTree;
using ValteMex.Data.Utility;

namespace ValteMex.Data.SWQL.AST
{
    [DebuggerDisplay("{Value}:{Type}")]
    internal class ConstantExpression : SwqlExpression, IConstantExpression
    {
        private readonly string _value;
        private readonly ValueType _type;
        private readonly TypeInformation _inferredType;

        /// <summary>
        /// The supplied typeInformation becomes the base ResultType, while InferredType is computed
        /// from the literal itself, so the two can differ. The other constructor uses the inferred
        /// type for both.
        /// </summary>
        public ConstantExpression(ValueType type, string value, TypeInformation typeInformation)
            : base(ExpressionKind.Constant, typeInformation)
        {
            _inferredType = GetResultType(ref type, value);
            _type = type;
            _value = value;
        }

        public ConstantExpression(ValueType type, string value) : base(ExpressionKind.Constant, GetResultType(ref type, value))
        {
            _inferredType = ResultType;
            _type = type;
            _value = value;
        }

        [SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static ConstantExpression Make(ValueType type, string value)
        {
            // The cache key is the (type, value) tuple, and the lambda builds the node. The
            // overload below adds typeInformation to the key, so literals with different supplied
            // types are kept apart.
            return (ConstantExpression)ParseTreeFacade.ConstantExpressionCache.GetOrAdd(Tuple.Create(type, value), () => new ConstantExpression(type, value));
        }

        public static ConstantExpression Make(ValueType type, string value, TypeInformation typeInformation)
        {
            return (ConstantExpression)ParseTreeFacade.ConstantExpressionCache.GetOrAdd(Tuple.Create(type, value, typeInformation), ()=> new ConstantExpression(type, value, typeInformation ));
        }

        /// <summary>
        /// Rewrites type by reference as well as returning type information. Float becomes Double
        /// when the text parses with the invariant culture. Int stays Int within Int32 range and
        /// becomes Long beyond it: 3000000000 exceeds 2147483647, so it yields Long. A null value,
        /// or any other type, passes through unchanged.
        /// </summary>
        private static TypeInformation GetResultType(ref ValueType type, string value)
        {
            // Check for Int32 overflow by trying to parse as Int32 and if that fails we try to parse as Int64.
            if (value != null)
            {
                switch (type)
                {
                    case ValueType.Float:
                        double doubleValue;
                        if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out doubleValue))
                            type = ValueType.Double;
                        else
                            throw new FormatException("ConstantExpression.Value is not in the correct format. (float, double)");
                        break;
                    case ValueType.Int:
                        int intValue;
                        long longValue;

                        if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out intValue))
                        {
                            type = ValueType.Int;
                        }
                        else if (long.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out longValue))
                        {
                            type = ValueType.Long;
                        }
                        else
                        {
                            // Text that parses as neither type throws instead of falling back.
                            // Examples are 1e5 tagged as Int, or an integer beyond Int64 range.
                            throw new FormatException("ConstantExpression.Value is not in the correct format. (int, long)");
                        }
                        break;
                }
            }
            return Utility.TypeHelper.GetTypeInformation(type);
        }

        /// <summary>
        /// A copy keeps the source's result type as its supplied type information and runs
        /// inference again on the stored type and value.
        /// </summary>
        public ConstantExpression(ConstantExpression expression)
            : this(expression._type, expression._value, expression.ResultType)
        {
        }

        public ValueType Type
        {
            get
            {
                return _type;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
        }

        public TypeInformation InferredType
        {
            get { return _inferredType; }
        }

        public override void WriteTo(TextWriter writer)
        {
            // Null literals print NULL. Strings are quoted with embedded quotes doubled, so it's
            // becomes 'it''s'. Other values print as stored.
            if ((_type == ValueType.NULL) || (_value == null))
            {
                writer.Write("NULL");
            }
            else if (_type == ValueType.String)
            {
                writer.Write("'" + _value.Replace("'", "''") + "'");
            }
            else
            {
                writer.Write(_value);
            }
        }

        public override string ToString()
        {
            if ((_type == ValueType.NULL) || (_value == null))
            {
                return "NULL";
            }
            else
            {
                return _value;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            ConstantExpression other = obj as ConstantExpression;
            if (other == null)
            {
                return false;
            }
            // Equality ignores InferredType and compares the value text, the literal type and the
            // base parts. The hash uses only the value and the type, which equal nodes always
            // share.
            return base.Equals(other) && _value == other._value && _type == other._type;
        }

        public override int GetHashCode()
        {
            return (_value != null ? _value.GetHashCode() : 0) * 397 ^ _type.GetHashCode();
        }

        [DebuggerNonUserCode]
        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            visitor.Visit((IConstantExpression)this);
        }

        [DebuggerNonUserCode]
        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");
            return visitor.Visit((IConstantExpression)this);
        }
    }
}
