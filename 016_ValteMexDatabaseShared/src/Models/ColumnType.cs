using System;
using System.Diagnostics;
using System.Globalization;
using 
    System.Collections.Generic;
using System.Linq;

namespace ValteMex.Database.Shared.Models
{
    /// <summary>
    /// Represents possible types for the database metrics.
    /// </summary>
    /// <remarks>
    /// Some types take additional type specific parameters, such as scale for floating point decimal numbers
    /// or maximal allowed length for the string.
    /// 
    /// The distinction between 32-bit integer, 16-bit integer and 8-bit integer is preserved in the
    /// database because of performance.
    /// </remarks>
    [DebuggerDisplay("{SqlIdentifier}")]
    public struct ColumnType : IEquatable<ColumnType>
    {
        /// <summary>
        /// 8000 and 4000 are the largest explicit lengths SQL Server accepts for varchar and
        /// nvarchar; longer requests become "max".
        /// </summary>
        public static readonly int VarCharMaxLength = 8000;
        public static readonly int NVarCharMaxLength = 4000;

        /// <summary>
        /// Equality and hashing use only this string, so two types with the same identifier are
        /// equal whatever their flags.
        /// </summary>
        public string SqlIdentifier { get; }
        /// <summary>
        /// AllowedInMetric marks types that may hold metric values, and AllowedInKey types that may
        /// serve as key columns.
        /// </summary>
        public bool AllowedInMetric { get; }
        public bool AllowedInKey { get; }

        /// <summary>
        /// 32-bit signed integer.
        /// </summary>
        public static ColumnType Int { get; } = new ColumnType("int", true, true);

        /// <summary>
        /// 16-bit signed integer.
        /// </summary>
        public static ColumnType Short { get; } = new ColumnType("smallint", true, true);

        /// <summary>
        /// 8-bit unsigned integer.
        /// </summary>
        public static ColumnType Byte { get; } = new ColumnType("tinyint", true, true);

        /// <summary>
        /// 64-bit signed integer.
        /// </summary>
        public static ColumnType Long { get; } = new ColumnType("bigint", true, true);

        /// <summary>
        /// Single precision floating point.
        /// </summary>
        public static ColumnType Float { get; } = new ColumnType("real", true, false);

        /// <summary>
        /// Double precision floating point.
        /// </summary>
        public static ColumnType Double { get; } = new ColumnType("float", true, false);

        /// <summary>
        /// 1-bit boolean.
        /// </summary>
        public static ColumnType Bit { get; } = new ColumnType("bit", false, false);

        /// <summary>
        /// Date and time, at the precision of 100 nanoseconds.
        /// </summary>
        public static ColumnType DateTime2 { get; } = new ColumnType("datetime2", false, true);
        
        /// <summary>
        /// Stored as bigint like Long, so under the identifier-only equality TimeSpan == Long, and
        /// reading "bigint" back yields Long, which may be used as a key.
        /// </summary>
        public static ColumnType TimeSpan { get; } = new ColumnType("bigint", true, false);

        /// <summary>
        /// Globally unique identifier (GUID).
        /// </summary>
        public static ColumnType Guid { get; } = new ColumnType("uniqueidentifier", false, true);

	    [DebuggerStepThrough]
	    private ColumnType(string sqlIdentifier, bool allowedInMetric, bool allowedInKey)
        {
            SqlIdentifier = sqlIdentifier;
            AllowedInMetric = allowedInMetric;
            AllowedInKey = allowedInKey;
        }

        public static ColumnType FromIdentifier(string sqlIdentifier)
        {
            return LookupByTypeName(sqlIdentifier);
        }

        /// <summary>
        /// Floating point decimal number.
        /// </summary>
        /// <param name="precision">Specifies the maximum total number of digits that can be stored (both to the left and right of the decimal point).</param>
        /// <param name="scale">Indicates the number of digits of the fractional part that is stored to the right of the decimal point.</param>
        public static ColumnType Decimal(ushort precision = 38, ushort scale = 0)
        {
#pragma warning disable 1573
            // precision 0 or above 38 is rejected, and scale may equal precision, e.g. decimal(5,
            // 5) holds only a fraction.
            Check.Assert(precision > 0 && precision <= 38, "precision", "The precision must be in a range from 1 to 38.");
            Check.Assert(precision >= scale, "scale", "Scale can't be more than precision.");
#pragma warning restore 1573
            // The identifier text is "decimal(p, s)" with a space after the comma; a different
            // spacing, such as from LookupByTypeName, makes an unequal type.
            return new ColumnType($"decimal({precision}, {scale})", true, false);
        }

        /// <summary>
        /// A variable-length character string.
        /// </summary>
        /// <param name="maxlen">Maximum length of the string.</param>
        /// <remarks>
        /// If <paramref name="maxlen"/> is bigger than 4000, awlays maximum length allowed by database will be used.
        /// </remarks>
        public static ColumnType NVarChar(int maxlen)
        {
#pragma warning disable 1573
            Check.Assert(maxlen > 0, "maxlen", "Maximum length of nvarchar must be positive number.");
#pragma warning restore 1573
            // Any length over 4000 becomes "max", e.g. 4001 and Int32.MaxValue both give
            // nvarchar(max).
            var maxLenString = maxlen > NVarCharMaxLength ? "max" : maxlen.ToString(CultureInfo.InvariantCulture);
            return new ColumnType("nvarchar(" + maxLenString + ")", false, true);
        }

        /// <summary>
        /// A variable-length character string.
        /// </summary>
        /// <param name="maxlen">Maximum length of the string.</param>
        /// <remarks>
        /// If <paramref name="maxlen"/> is bigger than 8000, awlays maximum length allowed by database will be used.
        /// </remarks>
        public static ColumnType VarChar(int maxlen)
        {
#pragma warning disable 1573
            Check.Assert(maxlen > 0, "maxlen", "Maximum length of varchar must be positive number.");
#pragma warning restore 1573
            // Over 8000 becomes "max": 8000 stays varchar(8000) and 8001 gives varchar(max).
            var maxLenString = maxlen > VarCharMaxLength ? "max" : maxlen.ToString(CultureInfo.InvariantCulture);
            return new ColumnType("varchar(" + maxLenString + ")", false, true);
        }

        /// <summary>
        /// Tries to guess the column type based on the type of the .NET value.
        /// </summary>
        /// <param name="type">.NET type of the value.</param>
        /// <returns>Column type that can represent the value.</returns>
        /// <remarks>
        /// To avoid undesired side effects, we don't try to be too smart. Only direct mapping is supported and strings are limited
        /// the maximum allowed string size.
        /// </remarks>
        /// <exception cref="ArgumentException">
        /// If the type can't be mapped into any of the database types.
        /// </exception>
        public static ColumnType FromType(Type type)
        {
            ColumnType result;

            // int? and int map to the same column type; nullability is not recorded here.
            var underlyingNullableType = Nullable.GetUnderlyingType(type);
            if (!_dotnetTypeMap.TryGetValue(underlyingNullableType ?? type, out result))
            {
                throw new ArgumentException(String.Format("Unsupported type for automatic resolution: {0}", type));
            }
            return result;
        }

        /// <summary>
        /// Built from the static properties above, so this field must stay declared after them, or
        /// their initializers would not have run yet.
        /// </summary>
        private static readonly Dictionary<Type, ColumnType> _dotnetTypeMap = new Dictionary<Type, ColumnType>
		{
			{typeof (int), Int},
			{typeof (short), Short},
			{typeof (byte), Byte},
			{typeof (long), Long},
			{typeof (float), Float},
			{typeof (double), Double},
			{typeof (decimal), Decimal()},
			{typeof (bool), Bit},
			{typeof (DateTime), DateTime2},
			{typeof (TimeSpan), TimeSpan},
			{typeof (Guid), Guid},
			{typeof (string), NVarChar(Int32.MaxValue)}
		};

        private static ColumnType LookupByTypeName(string sqlColumnType)
        {
		    // Only the first token decides the case, e.g. "decimal(10, 2)" splits to "decimal",
		    // while the full input text becomes the identifier.
		    string[] split = sqlColumnType.Split(new[] { ' ', '(' }, StringSplitOptions.RemoveEmptyEntries);
            switch (split.First().ToLower())
            {
                case "bit":
                    return Bit;
                case "int":
                    return Int;
                case "smallint":
                case "short":
                    return Short;
                case "byte":
                case "tinyint":
                    return Byte;
                case "bigint":
                case "long":
                    return Long;
                case "real":
                    return Float;
                case "double":
                case "float":
                    return Double;
                case "datetime":
                case "datetime2":
                    return DateTime2;
                // "timespan" returns TimeSpan, whose identifier is "bigint", so writing it out and
                // reading it back gives Long.
                case "timespan":
                    return TimeSpan;
                case "uniqueidentifier":
                    return Guid;
                case "decimal":
                    // The input is kept verbatim, so case and spacing carry into SqlIdentifier and
                    // equality.
                    return new ColumnType(sqlColumnType, true, false);
                case "varchar":
                case "nvarchar":
				    return new ColumnType(sqlColumnType, false, true);
                default:
                    throw new InvalidOperationException("unknown columnName " + sqlColumnType);
            }
        }

        public bool Equals(ColumnType other)
        {
            return string.Equals(SqlIdentifier, other.SqlIdentifier);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj is ColumnType)
            {
                ColumnType other = (ColumnType)obj;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return SqlIdentifier.GetHashCode();
        }

        public static bool operator ==(ColumnType x, ColumnType y)
        {
            return x.SqlIdentifier == y.SqlIdentifier;
        }

        public static bool operator !=(ColumnType x, ColumnType y)
        {
            return !(x == y);
        }

        public override string ToString()
        {
            return SqlIdentifier;
        }
    }
}
