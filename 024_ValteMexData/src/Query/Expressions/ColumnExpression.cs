/*
 * Reads one column value from a tuple and converts it to this node's declared type when needed.
 * Unspecified dates are marked UTC or local according to the referenced property's flags. The
 * ordinal and the conversion flag are resolved on the first evaluation and cached in fields. Later
 * tuples are therefore assumed to have the same layout as the first.
 */
using System;

using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class ColumnExpression : Expression, IColumnExpression
    {
        private readonly IPropertyReference propertyRef;
        /// <summary>
        /// -1 means the ordinal has not been resolved yet.
        /// </summary>
        private int ordinal = -1;
        private bool needTypeConversion;

        public ColumnExpression(IPropertyReference propertyRef, TypeInformation type)
            : base(type, ExpressionType.Column)
        {
            if (propertyRef == null)
            {
                throw new ArgumentNullException("propertyRef");
            }

            this.propertyRef = propertyRef;
        }

        public IPropertyReference PropertyRef
        {
            get { return this.propertyRef; }
        }

        public override object Evaluate(IToople tuple)
        {
            // The lookup and type comparison run only once; every later call reuses the cached
            // ordinal and flag.
            if (this.ordinal == -1)
            {
                this.ordinal = tuple.GetOrdinal(this.propertyRef.Identity);
                this.needTypeConversion = tuple.GetTypeInformation(this.ordinal) != this.Type;
            }

            var value = tuple.GetValue(this.ordinal);

            if (DBNull.Value.Equals(value))
            {
                return DBNull.Value;
            }

            // Even when the declared types match, a runtime value of another CLR type, e.g. an
            // Int64 where Int32 is expected, is still converted.
            var result = this.needTypeConversion || value.GetType() != this.Type.ClrType
                ? TypeHelper.ChangeType(value, this.Type.ClrType)
                : value;

            if (this.Type.ClrType == typeof(DateTime))
            {
                var date = (DateTime)result;

                // Only unspecified kinds change, and IsUtc takes precedence over AutoTimeZone; a
                // value already marked Utc or Local, or one without property metadata, is returned
                // unchanged.
                if (date.Kind == DateTimeKind.Unspecified && this.propertyRef.Property != null)
                {
                    if (this.propertyRef.Property.IsUtc)
                    {
                        result = DateTime.SpecifyKind(date, DateTimeKind.Utc);
                    }
                    else if (this.propertyRef.Property.AutoTimeZone)
                    {
                        result = DateTime.SpecifyKind(date, DateTimeKind.Local);
                    }
                }
            }

            return result;
        }

        public override string ToString()
        {
            return this.propertyRef.FullName;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override T Accept<T>(IQueryExpressionVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override void Accept(IQueryExpressionVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
