/*
 * Holds constant values in query expression trees. The non-generic base keeps the value as an
 * object and exposes it as RawValue. CreateFrom picks a closed ScalarExpression<T> for the
 * requested data type and converts the value with the invariant culture. Each ScalarExpression<T>
 * converts its value to the node's CLR type once, in the constructor, and returns that result from
 * every Evaluate. It also renders itself as literal query text in ToString and passes its own type
 * argument to visitors.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Globalization;

#endregion

namespace ValteMex.Data.Query.Expressions
{
    internal abstract class ScalarExpression : Expression, IScalarExpression
    {
        #region Member Variables

        /// <summary>
        /// Holds the boxed value exactly as given to the constructor. RawValue returns it, and it
        /// can differ from what Evaluate returns after conversion.
        /// </summary>
        protected readonly object value;

        #endregion

        #region Constructor

        protected ScalarExpression(object value, Utility.TypeInformation type)
            : base(type, ExpressionType.Scalar)
        {
            this.value = value;
        }

        #endregion

        #region IScalarExpression Members

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public object RawValue
        {
            get { return this.value; }
        }

        #endregion

        public static ScalarExpression CreateFrom(object value, Utility.TypeInformation type)
        {
            // DBNull takes precedence over the requested type, so DBNull with an Int32 type yields
            // a ScalarExpression<DBNull> that still carries the Int32 type information.
            Utility.DataType dataType = (value == DBNull.Value) ? Utility.DataType.Null : type.DataType;
            switch (dataType)
            {
                case Utility.DataType.Boolean:
                    return new ScalarExpression<Boolean>(Convert.ToBoolean(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Byte:
                    return new ScalarExpression<Byte>(Convert.ToByte(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Char:
                    return new ScalarExpression<Char>(Convert.ToChar(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.DateTime:
                    return new ScalarExpression<DateTime>(Convert.ToDateTime(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Decimal:
                    return new ScalarExpression<Decimal>(Convert.ToDecimal(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Double:
                    return new ScalarExpression<Double>(Convert.ToDouble(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Guid:
                    // Convert offers no Guid conversion, so the value must already be a boxed Guid
                    // or this cast throws InvalidCastException.
                    return new ScalarExpression<Guid>((Guid)value, type); // Guid does not implement IConvertible
                case Utility.DataType.Int16:
                    return new ScalarExpression<Int16>(Convert.ToInt16(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Int32:
                    return new ScalarExpression<Int32>(Convert.ToInt32(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Int64:
                    return new ScalarExpression<Int64>(Convert.ToInt64(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.Single:
                    return new ScalarExpression<Single>(Convert.ToSingle(value, CultureInfo.InvariantCulture), type);
                case Utility.DataType.String:
                case Utility.DataType.Type:
                case Utility.DataType.Uri:
                    // String, Type and Uri all become string constants through the value's
                    // ToString.
                    return new ScalarExpression<string>(value.ToString(), type);
                case Utility.DataType.Null:
                    return new ScalarExpression<DBNull>(DBNull.Value, type);
                case Utility.DataType.Blob:
                    return new ScalarExpression<Byte[]>((Byte[])value, type);
            }

            // Any data type without a case above ends here.
            throw new InvalidOperationException(
                string.Format("Cannot create a scalar expression of type {0}.", type.DataType));
        }

    }

    /// <summary>
    /// Summary description for ScalarExpression{T}.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ScalarExpression<T> : ScalarExpression, IScalarExpression<T>
    {
        #region Member Variables

        private readonly T scalar;
        /// <summary>
        /// Computed once in the constructor, so Evaluate does no conversion for each tuple.
        /// </summary>
        private readonly object evaluatedValue;

        #endregion

        #region IScalarExpression<T> Members

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value { get { return this.scalar; } }
        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="scalar">The scalar.</param>
        /// <param name="type">The type.</param>
        public ScalarExpression(T scalar, Utility.TypeInformation type)
            : base(scalar, type)
        {
            this.scalar = scalar;

            try
            {
                // DBNull is stored without conversion because there is no CLR value to change it
                // into.
                if (DBNull.Value.Equals(scalar))
                {
                    this.evaluatedValue = scalar;
                }
                else
                {
                    this.evaluatedValue = Utility.TypeHelper.ChangeType(scalar, this.Type.ClrType);
                }
            }
            catch (FormatException)
            {
                // Only FormatException is turned into an InvalidOperationException naming both
                // types; other conversion exceptions pass through unchanged.
                throw new InvalidOperationException(string.Format("Unable to cast from {0} to {1}", typeof(T).Name, this.Type.DataType));
            }
        }

        #endregion

        #region Expression Overrides

        public override object Evaluate(IToople tuple)
        {
            return this.evaluatedValue;
        }

        public override string ToString()
        {
            if (typeof(T) == typeof(string))
            {
                // Strings are wrapped in single quotes and each embedded single quote is doubled,
                // so it's renders as 'it''s'.
                return ("'" + this.scalar.ToString().Replace("'", "''") + "'");
            }
            // DBNull renders as the NULL keyword.
            if (typeof(T) == typeof(DBNull))
                return "NULL";
            
            return this.scalar.ToString();
        }

        #endregion

        #region EntityExpression methods

        /// <summary>
        /// Accepts the specified vistor.
        /// </summary>
        [DebuggerStepThrough]
        public override V Accept<V>(IQueryExpressionVisitor<V> visitor)
        {
            // Passing T lets the visitor's generic Visit<T> close over the same type argument as
            // this node.
            return visitor.Visit<T>(this);
        }

        /// <summary>
        /// Accepts the specified vistor.
        /// </summary>
        [DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit<T>(this);
        }
        #endregion
    }
}
