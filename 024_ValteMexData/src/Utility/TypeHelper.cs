/*
 * Maps between TypeInformation values, CLR types, SWQL literal ValueTypes and textual type names,
 * and supplies per-type comparers and value conversion. Lookup tables are filled by field
 * initializers, and the static constructor fills the comparer arrays and the precedence table that
 * GetCompatibleType uses to pick a common type for two operands. Comparers live in arrays indexed
 * by the integer value of a type's DataType. The equality adapters convert mismatched operands
 * through ChangeType before comparing, so the conversion rules here also decide equality and
 * hashing. ChangeType treats DBNull, Guid, DateTime and bool specially and otherwise defers to
 * Convert.ChangeType with the invariant culture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using ValteMex.Data.Query;
using ValteMex.Data.SWQL;
using ValueType = ValteMex.Data.SWQL.ValueType;

namespace ValteMex.Data.Utility
{
	public static class TypeHelper
	{
		#region Type precedence and conversion maps

		/// <summary>
		/// Filled only in the static constructor; any TypeInformation without an entry, which
		/// includes every array type except StringArray, makes GetCompatibleTypeInternal fail
		/// unless both operands are identical.
		/// </summary>
		private static Dictionary<TypeInformation, TypePrecedence> typePrecedence = new Dictionary<TypeInformation, TypePrecedence>();

		/// <summary>
		/// Ordinal comparison makes lookups case-sensitive, so "INT" is not found while "int" is.
		/// Each type is reachable by SQL-style, C# keyword and CLR full names, and appending "[]"
		/// gives the array form. Both "float" and "real" map to Single, not Double, and "timestamp"
		/// and "rowversion" map to Blob.
		/// </summary>
		private static readonly Dictionary<string, TypeInformation> dataTypeNames = new Dictionary<string, TypeInformation>(StringComparer.Ordinal)
		{
			{ "bit", TypeInformation.Boolean },
			{ "boolean", TypeInformation.Boolean },
			{ "System.Boolean", TypeInformation.Boolean },
			{ "byte", TypeInformation.Byte },
			{ "tinyint", TypeInformation.Byte },
			{ "System.Byte", TypeInformation.Byte },
			{ "int", TypeInformation.Int32 },
			{ "System.Int32", TypeInformation.Int32 },
			{ "short", TypeInformation.Int16 },
			{ "smallint", TypeInformation.Int16 },
			{ "System.Int16", TypeInformation.Int16 },
			{ "long", TypeInformation.Int64 },
			{ "bigint", TypeInformation.Int64 },
			{ "System.Int64", TypeInformation.Int64 },
			{ "string", TypeInformation.String },
			{ "varchar", TypeInformation.String },
			{ "nvarchar", TypeInformation.String },
			{ "text", TypeInformation.String },
			{ "System.String", TypeInformation.String },
			{ "float", TypeInformation.Single },
			{ "System.Single", TypeInformation.Single },
			{ "real", TypeInformation.Single },
			{ "double", TypeInformation.Double },
			{ "System.Double", TypeInformation.Double },
			{ "datetime", TypeInformation.DateTime },
			{ "datetime2", TypeInformation.DateTime },
			{ "System.DateTime", TypeInformation.DateTime },
			{ "decimal", TypeInformation.Decimal },
			{ "System.Decimal", TypeInformation.Decimal },
			{ "char", TypeInformation.Char },
			{ "nchar", TypeInformation.Char },
			{ "System.Char", TypeInformation.Char },
			{ "type", TypeInformation.Type },
			{ "System.Type", TypeInformation.Type },
			{ "blob", TypeInformation.Blob },
			{ "System.Binary", TypeInformation.Blob },
			{ "guid", TypeInformation.Guid },
			{ "uniqueidentifier", TypeInformation.Guid },
			{ "System.Guid", TypeInformation.Guid },
			{ "uri", TypeInformation.Uri },
			{ "System.Uri", TypeInformation.Uri },
			{ "timestamp", TypeInformation.Blob },
			{ "rowversion", TypeInformation.Blob },
			{ "bit[]", TypeInformation.BooleanArray },
			{ "boolean[]", TypeInformation.BooleanArray },
			{ "System.Boolean[]", TypeInformation.BooleanArray },
			{ "byte[]", TypeInformation.ByteArray },
			{ "tinyint[]", TypeInformation.ByteArray },
			{ "System.Byte[]", TypeInformation.ByteArray },
			{ "int[]", TypeInformation.Int32Array },
			{ "System.Int32[]", TypeInformation.Int32Array },
			{ "short[]", TypeInformation.Int16Array },
			{ "smallint[]", TypeInformation.Int16Array },
			{ "System.Int16[]", TypeInformation.Int16Array },
			{ "long[]", TypeInformation.Int64Array },
			{ "bigint[]", TypeInformation.Int64Array },
			{ "System.Int64[]", TypeInformation.Int64Array },
			{ "string[]", TypeInformation.StringArray },
			{ "varchar[]", TypeInformation.StringArray },
			{ "nvarchar[]", TypeInformation.StringArray },
			{ "System.String[]", TypeInformation.StringArray },
			{ "float[]", TypeInformation.SingleArray },
			{ "real[]", TypeInformation.SingleArray },
			{ "System.Single[]", TypeInformation.SingleArray },
			{ "double[]", TypeInformation.DoubleArray },
			{ "System.Double[]", TypeInformation.DoubleArray },
			{ "datetime[]", TypeInformation.DateTimeArray },
			{ "datetime2[]", TypeInformation.DateTimeArray },
			{ "System.DateTime[]", TypeInformation.DateTimeArray },
			{ "decimal[]", TypeInformation.DecimalArray },
			{ "System.Decimal[]", TypeInformation.DecimalArray },
			{ "char[]", TypeInformation.CharArray },
			{ "nchar[]", TypeInformation.CharArray },
			{ "System.Char[]", TypeInformation.CharArray },
			{ "type[]", TypeInformation.TypeArray },
			{ "System.Type[]", TypeInformation.TypeArray },
			{ "blob[]", TypeInformation.BlobArray },
			{ "System.Binary[]", TypeInformation.BlobArray },
			{ "guid[]", TypeInformation.GuidArray },
			{ "uniqueidentifier[]", TypeInformation.GuidArray },
			{ "System.Guid[]", TypeInformation.GuidArray },
			{ "uri[]", TypeInformation.UriArray },
			{ "System.Uri[]", TypeInformation.UriArray },
			{ "timestamp[]", TypeInformation.BlobArray },
			{ "rowversion[]", TypeInformation.BlobArray },
		};

		/// <summary>
		/// byte[] is listed here as the scalar Blob, so GetTypeInformation resolves it before its
		/// generic array handling would turn it into a Byte array.
		/// </summary>
		private static readonly Dictionary<Type, TypeInformation> clrTypes = new Dictionary<Type, TypeInformation>
		{
			{ typeof(bool), TypeInformation.Boolean },
			{ typeof(byte), TypeInformation.Byte },
			{ typeof(int), TypeInformation.Int32 },
			{ typeof(short), TypeInformation.Int16 },
			{ typeof(long), TypeInformation.Int64 },
			{ typeof(string), TypeInformation.String },
			{ typeof(float), TypeInformation.Single },
			{ typeof(double), TypeInformation.Double },
			{ typeof(DateTime), TypeInformation.DateTime },
			{ typeof(decimal), TypeInformation.Decimal },
			{ typeof(char), TypeInformation.Char },
			{ typeof(Type), TypeInformation.Type },
			{ typeof(byte[]), TypeInformation.Blob },
			{ typeof(Guid), TypeInformation.Guid },
			{ typeof(Uri), TypeInformation.Uri },
		};

		/// <summary>
		/// Many-to-one and lossy: Byte, Int16 and Int32 all become Int, and Decimal becomes Double.
		/// Types without an entry, such as Guid or Uri, are handled by the callers below.
		/// </summary>
		private static readonly Dictionary<TypeInformation, ValueType> valueTypes = new Dictionary<TypeInformation, ValueType>
		{
			{ TypeInformation.String, ValueType.String },
			{ TypeInformation.Byte, ValueType.Int },
			{ TypeInformation.Int16, ValueType.Int },
			{ TypeInformation.Int32, ValueType.Int },
			{ TypeInformation.Int64, ValueType.Long },
			{ TypeInformation.Decimal, ValueType.Double },
			{ TypeInformation.Double, ValueType.Double },
			{ TypeInformation.Single, ValueType.Float },
			{ TypeInformation.Boolean, ValueType.Boolean },
			{ TypeInformation.NullType, ValueType.NULL },
			{ TypeInformation.Void, ValueType.Identifier },
			{ TypeInformation.DateTime, ValueType.DateTime },
		};

		/// <summary>
		/// Read by GetScalarTypeInformation; an array type missing from this table makes the
		/// indexer there throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<TypeInformation, TypeInformation> scalarTypeForArrayType = new Dictionary<TypeInformation, TypeInformation>
		{
			{ TypeInformation.BlobArray, TypeInformation.Blob },
			{ TypeInformation.ByteArray, TypeInformation.Byte },
			{ TypeInformation.BooleanArray, TypeInformation.Boolean },
			{ TypeInformation.CharArray, TypeInformation.Char },
			{ TypeInformation.DateTimeArray, TypeInformation.DateTime },
			{ TypeInformation.DecimalArray, TypeInformation.Decimal },
			{ TypeInformation.DoubleArray, TypeInformation.Double },
			{ TypeInformation.GuidArray, TypeInformation.Guid },
			{ TypeInformation.Int16Array, TypeInformation.Int16 },
			{ TypeInformation.Int32Array, TypeInformation.Int32 },
			{ TypeInformation.Int64Array, TypeInformation.Int64 },
			{ TypeInformation.SingleArray, TypeInformation.Single },
			{ TypeInformation.StringArray, TypeInformation.String },
			{ TypeInformation.TypeArray, TypeInformation.Type },
			{ TypeInformation.UriArray, TypeInformation.Uri },
			{ TypeInformation.VoidArray, TypeInformation.Void },
		};

		#endregion

		/// <summary>
		/// Sized to the largest DataType value plus one, so every enum value can be used as an
		/// index even if the values are not contiguous; slots not assigned in the static
		/// constructor stay null.
		/// </summary>
		internal static IComparer[] comparers = new IComparer[Enum.GetValues(typeof(DataType)).Cast<int>().Max() + 1];
		private static IEqualityComparer<object>[] equalityComparers = new IEqualityComparer<object>[Enum.GetValues(typeof(DataType)).Cast<int>().Max() + 1];

		/// <summary>
		/// Static field initializers run before this body, so the comparer arrays already exist
		/// when their slots are assigned here.
		/// </summary>
		static TypeHelper()
		{
			comparers[(int) DataType.Null] = System.Collections.Generic.Comparer<object>.Default;
			comparers[(int) DataType.Blob] = System.Collections.Generic.Comparer<byte[]>.Default;
			comparers[(int) DataType.Boolean] = System.Collections.Generic.Comparer<bool>.Default;
			comparers[(int) DataType.Byte] = System.Collections.Generic.Comparer<byte>.Default;
			comparers[(int) DataType.Char] = System.Collections.Generic.Comparer<char>.Default;
			comparers[(int) DataType.DateTime] = System.Collections.Generic.Comparer<DateTime>.Default;
			comparers[(int) DataType.Decimal] = System.Collections.Generic.Comparer<decimal>.Default;
			comparers[(int) DataType.Double] = System.Collections.Generic.Comparer<double>.Default;
			comparers[(int) DataType.Guid] = System.Collections.Generic.Comparer<Guid>.Default;
			comparers[(int) DataType.Int16] = System.Collections.Generic.Comparer<short>.Default;
			comparers[(int) DataType.Int32] = System.Collections.Generic.Comparer<int>.Default;
			comparers[(int) DataType.Int64] = System.Collections.Generic.Comparer<long>.Default;
			comparers[(int) DataType.Single] = System.Collections.Generic.Comparer<float>.Default;
			// Plain String compares ordinally ignoring case, while StringUnmodified uses the
			// default string comparer, which is case-sensitive.
			comparers[(int) DataType.String] = StringComparer.OrdinalIgnoreCase;
			comparers[(int) DataType.StringUnmodified] = System.Collections.Generic.Comparer<string>.Default;
			comparers[(int) DataType.Uri] = SwisUri.UriStringComparer;
			comparers[(int) DataType.Void] = System.Collections.Generic.Comparer<object>.Default;

			equalityComparers[(int) DataType.Null] = System.Collections.Generic.EqualityComparer<object>.Default;
			equalityComparers[(int) DataType.Blob] = new EqualityComparerOfObjectAdapter<byte[]>();
			equalityComparers[(int) DataType.Boolean] = new EqualityComparerOfObjectAdapter<bool>();
			equalityComparers[(int) DataType.Byte] = new EqualityComparerOfObjectAdapter<byte>();
			equalityComparers[(int) DataType.Char] = new EqualityComparerOfObjectAdapter<char>();
			equalityComparers[(int) DataType.DateTime] = new EqualityComparerOfObjectAdapter<DateTime>();
			equalityComparers[(int) DataType.Decimal] = new EqualityComparerOfObjectAdapter<decimal>();
			equalityComparers[(int) DataType.Double] = new EqualityComparerOfObjectAdapter<double>();
			equalityComparers[(int) DataType.Guid] = new EqualityComparerOfObjectAdapter<Guid>();
			equalityComparers[(int) DataType.Int16] = new EqualityComparerOfObjectAdapter<short>();
			equalityComparers[(int) DataType.Int32] = new EqualityComparerOfObjectAdapter<int>();
			equalityComparers[(int) DataType.Int64] = new EqualityComparerOfObjectAdapter<long>();
			equalityComparers[(int) DataType.Single] = new EqualityComparerOfObjectAdapter<float>();
			// The case-insensitive comparer is wrapped so that String equality agrees with the
			// ordering comparer set for String above.
			equalityComparers[(int) DataType.String] = new EqualityComparerOfObjectAdapter<string>(StringComparer.OrdinalIgnoreCase);
			equalityComparers[(int) DataType.StringUnmodified] = new EqualityComparerOfObjectAdapter<string>();
			equalityComparers[(int) DataType.Uri] = SwisUri.UriStringComparer;
			equalityComparers[(int) DataType.Void] = System.Collections.Generic.EqualityComparer<object>.Default;

			// Void has the lowest precedence, so pairing it with any other listed type resolves to
			// the other type; for example Void with Int32 yields Int32.
			typePrecedence.Add(TypeInformation.Void, new TypePrecedence(TypeInformation.Void, precedence: -10));
			typePrecedence.Add(TypeInformation.NullType, new TypePrecedence(TypeInformation.NullType, precedence: 0));
			typePrecedence.Add(TypeInformation.Blob, new TypePrecedence(TypeInformation.Blob, precedence: 0));
			// The listed types are targets Guid may not implicitly convert to. With precedence 2,
			// Guid is the lower side against almost every type: Guid with Int32 fails because
			// Int32 is listed, while Guid with String (10) resolves to String.
			typePrecedence.Add(
				TypeInformation.Guid,
				new TypePrecedence(TypeInformation.Guid, precedence: 2,
					explicitConversionsTo:
					new[]
					{
						TypeInformation.DateTime, TypeInformation.Char, TypeInformation.Boolean, TypeInformation.Byte, TypeInformation.Decimal, TypeInformation.Double,
						TypeInformation.Int16, TypeInformation.Int32, TypeInformation.Int64, TypeInformation.Single, TypeInformation.Type
					}));
			// The numbers only order the types; a pair resolves to the higher one unless the lower
			// one lists it as forbidden.
			typePrecedence.Add(TypeInformation.Char, new TypePrecedence(TypeInformation.Char, precedence: 5));

			typePrecedence.Add(TypeInformation.String, new TypePrecedence(TypeInformation.String, precedence: 10));

			typePrecedence.Add(TypeInformation.Boolean, new TypePrecedence(TypeInformation.Boolean, precedence: 20));
			typePrecedence.Add(TypeInformation.Byte, new TypePrecedence(TypeInformation.Byte, precedence: 30));
			typePrecedence.Add(TypeInformation.Int16, new TypePrecedence(TypeInformation.Int16, precedence: 40));
			typePrecedence.Add(TypeInformation.Int32, new TypePrecedence(TypeInformation.Int32, precedence: 50));
			typePrecedence.Add(TypeInformation.Int64, new TypePrecedence(TypeInformation.Int64, precedence: 60));
			typePrecedence.Add(TypeInformation.Decimal, new TypePrecedence(TypeInformation.Decimal, precedence: 70));
			typePrecedence.Add(TypeInformation.Double, new TypePrecedence(TypeInformation.Double, precedence: 80));
			typePrecedence.Add(TypeInformation.Single, new TypePrecedence(TypeInformation.Single, precedence: 90));

			// This list only applies when DateTime is the lower-precedence operand, that is, when
			// paired with Type, Uri or StringArray.
			typePrecedence.Add(
				TypeInformation.DateTime,
				new TypePrecedence(TypeInformation.DateTime, precedence: 100,
					explicitConversionsTo:
					new[]
					{
						TypeInformation.Blob, TypeInformation.Decimal, TypeInformation.Single, TypeInformation.Double, TypeInformation.Byte, TypeInformation.Int16, TypeInformation.Int32, TypeInformation.Int64,
						TypeInformation.Boolean
					}));

			typePrecedence.Add(TypeInformation.Type, new TypePrecedence(TypeInformation.Type, precedence: 110));
			typePrecedence.Add(TypeInformation.Uri, new TypePrecedence(TypeInformation.Uri, precedence: 120));

			// StringArray is the only array type that can take part in compatibility resolution
			// with a type other than itself.
			typePrecedence.Add(TypeInformation.StringArray, new TypePrecedence(TypeInformation.StringArray, precedence: 130));
		}

		/// <summary>
		/// Throws InvalidCastException carrying the message built by GetCompatibleTypeInternal.
		/// </summary>
		public static TypeInformation GetCompatibleType(TypeInformation lhsType, TypeInformation rhsType)
		{
			if (!GetCompatibleTypeInternal(lhsType, rhsType, out TypeInformation compatibleType, out string errorMessage))
				throw new InvalidCastException(errorMessage);

			return compatibleType;
		}

		/// <summary>
		/// Returns false with a message instead of throwing, so both the throwing and the Boolean
		/// public callers can share it.
		/// </summary>
		private static bool GetCompatibleTypeInternal(TypeInformation lhsType, TypeInformation rhsType, out TypeInformation compatibleType, out string errorMessage)
		{
			compatibleType = default(TypeInformation);
			errorMessage = null;

			// Identical types succeed even when they have no precedence entry, so Int32Array with
			// Int32Array yields Int32Array.
			if (lhsType == rhsType)
			{
				compatibleType = lhsType;
				return true;
			}

			if (!typePrecedence.TryGetValue(lhsType, out TypePrecedence lhs))
			{
				errorMessage = string.Format("Missing type precedence definition for data type {0}", lhsType);
				return false;
			}

			if (!typePrecedence.TryGetValue(rhsType, out TypePrecedence rhs))
			{
				errorMessage = string.Format("Missing type precedence definition for data type {0}", rhsType);
				return false;
			}

			// The higher precedence wins, provided the lower side can implicitly convert to it.
			// Int32 (50) with Double (80) takes the else branch; Int32 lists no forbidden targets,
			// so the result is Double.
			if (lhs.Precedence > rhs.Precedence)
			{
				if (!rhs.CanImplicitelyConvertTo(lhs.DataType))
				{
					errorMessage = string.Format("Cannot implicitely convert from data type {0} to data type {1}", rhs.DataType, lhs.DataType);
					return false;
				}

				compatibleType = lhs.DataType;
			}
			else
			{
				// Equal precedences also land here, so ties go to the right-hand operand: NullType
				// with Blob (both 0) yields Blob, and Blob with NullType yields NullType.
				if (!lhs.CanImplicitelyConvertTo(rhs.DataType))
				{
					errorMessage = string.Format("Cannot implicitely convert from data type {0} to data type {1}", lhs.DataType, rhs.DataType);
					return false;
				}

				compatibleType = rhs.DataType;
			}

			return true;
		}

		/// <summary>
		/// Both out values are discarded, so this never throws for a missing precedence entry or a
		/// forbidden conversion.
		/// </summary>
		public static bool AreCompatibleTypes(TypeInformation lhsType, TypeInformation rhsType)
		{
			return GetCompatibleTypeInternal(lhsType, rhsType, out _, out _);
		}

		/// <summary>
		/// Arrays and Void are rejected before the array lookup, so the Void slot filled in the
		/// static constructor is never returned from here.
		/// </summary>
		public static IComparer GetTypeComparer(TypeInformation dataType)
		{
			if (dataType.IsArray || dataType == TypeInformation.Void)
				throw new NotSupportedException("Comparison of array types is not supported.");

			return comparers[(int) dataType.DataType];
		}

		public static IEqualityComparer<object> GetTypeEqualityComparer(TypeInformation dataType)
		{
			if (dataType.IsArray || dataType == TypeInformation.Void)
				throw new NotSupportedException("Comparison of array types is not supported.");

			return equalityComparers[(int) dataType.DataType];
		}

		/// <summary>
		/// Adapter slots hand back their inner comparer, for example OrdinalIgnoreCase for String
		/// when T is string. Null and Uri slots are not adapters and are cast directly.
		/// </summary>
		public static IEqualityComparer<T> GetTypeEqualityComparer<T>(TypeInformation dataType)
		{
			if (dataType.IsArray || dataType == TypeInformation.Void)
				throw new NotSupportedException("Comparison of array types is not supported.");

			var comparer = equalityComparers[(int) dataType.DataType];

			var genericComparer = comparer as EqualityComparerOfObjectAdapter<T>;
			if (genericComparer == null)
				return (IEqualityComparer<T>) comparer;
			else
				return genericComparer.GetComparer<T>();
		}

		/// <summary>
		/// Builds the scalar CLR type first, then wraps it with MakeArrayType, so Int32 with
		/// IsArray set gives int[].
		/// </summary>
		public static Type GetType(TypeInformation dataType)
		{
			var type = GetScalarType(dataType.DataType);

			if (!dataType.IsArray)
				return type;

			return type.MakeArrayType();
		}

		public static Type GetType(DataType dataType, bool isArray)
		{
			var type = GetScalarType(dataType);

			if (!isArray)
				return type;

			return type.MakeArrayType();
		}

		/// <summary>
		/// Nullable wrappers are removed first, so int? resolves the same as int.
		/// </summary>
		public static TypeInformation GetTypeInformation(Type type)
		{
			// Strip nullability
			var nullableType = Nullable.GetUnderlyingType(type);
			if (nullableType != null)
				type = nullableType;

			// Arrays other than byte[] recurse on the element type and keep only its DataType with
			// the array flag set: int[] becomes an Int32 array, and byte[][] becomes a Blob array.
			if (type.IsArray && !TypeHelper.clrTypes.ContainsKey(type))
				return new TypeInformation(GetTypeInformation(type.GetElementType()).DataType, true);

			if (!TypeHelper.clrTypes.TryGetValue(type, out TypeInformation result))
				throw new InvalidOperationException("TypeInformation is not available for CLR type " + type);

			return result;
		}

		/// <summary>
		/// Partial inverse of valueTypes: Int always maps back to Int32 and Double to Double, never
		/// to Byte, Int16 or Decimal.
		/// </summary>
		public static TypeInformation GetTypeInformation(ValueType type)
		{
			switch (type)
			{
				case ValueType.String:
					return TypeInformation.String;
				case ValueType.Int:
					return TypeInformation.Int32;
				case ValueType.Double:
					return TypeInformation.Double;
				case ValueType.Float:
					return TypeInformation.Single;
				case ValueType.Long:
					return TypeInformation.Int64;
				case ValueType.Boolean:
					return TypeInformation.Boolean;
				case ValueType.NULL:
					return TypeInformation.NullType;
				case ValueType.Identifier:
					return TypeInformation.Void;
				case ValueType.DateTime:
					return TypeInformation.DateTime;
				default:
					throw new ParserException(string.Format("Unsupported literal type [{0}]", type));
			}
		}

		/// <summary>
		/// Types without a literal mapping, such as Guid, Uri or Char, fall back to String instead
		/// of failing.
		/// </summary>
		public static ValueType GetValueType(this TypeInformation type)
		{
			if (!valueTypes.TryGetValue(type, out ValueType result))
				result = ValueType.String;
			return result;
		}

		/// <summary>
		/// Unlike GetValueType, this reports unmapped types through the return value instead of
		/// substituting String.
		/// </summary>
		public static bool TryGetValueType(TypeInformation type, out ValueType valueType)
		{
			return valueTypes.TryGetValue(type, out valueType);
		}

		/// <summary>
		/// Int32Array gives Int32; a non-array argument is rejected before the table lookup.
		/// </summary>
		public static TypeInformation GetScalarTypeInformation(TypeInformation arrayType)
		{
			if (!arrayType.IsArray)
				throw new InvalidArgumentException(string.Format("{0} is not an array type.", arrayType));

			return TypeHelper.scalarTypeForArrayType[arrayType];
		}

		private static Type GetScalarType(DataType dataType)
		{
			return TypeMap.DataTypes[dataType];
		}

		/// <summary>
		/// Covers eleven TypeCodes; any other code, such as Object, DBNull or the unsigned
		/// integers, throws.
		/// </summary>
		[Obsolete]
		public static Type GetType(TypeCode typeCode)
		{
			switch (typeCode)
			{
				case TypeCode.Boolean:
					return typeof(bool);
				case TypeCode.Byte:
					return typeof(byte);
				case TypeCode.Char:
					return typeof(char);
				case TypeCode.DateTime:
					return typeof(DateTime);
				case TypeCode.Decimal:
					return typeof(decimal);
				case TypeCode.Double:
					return typeof(double);
				case TypeCode.Int16:
					return typeof(short);
				case TypeCode.Int32:
					return typeof(int);
				case TypeCode.Int64:
					return typeof(long);
				case TypeCode.Single:
					return typeof(float);
				case TypeCode.String:
					return typeof(string);
				default:
					throw new InvalidOperationException(string.Format("TypeCode {0} is not supported", typeCode));
			}
		}

		/// <summary>
		/// The lookup is case-sensitive because dataTypeNames uses the ordinal comparer, and
		/// unknown names raise DataTypeException rather than returning a default.
		/// </summary>
		public static TypeInformation GetDataType(string typeName)
		{
			ArgumentCheck.NotNull(typeName, "typeName");

			if (!dataTypeNames.TryGetValue(typeName, out TypeInformation result))
				throw new DataTypeException(string.Format("Data type {0} not found", typeName));

			return result;
		}

		public static bool IsKnownType(string typeName)
		{
			ArgumentCheck.NotNull(typeName, "typeName");

			return dataTypeNames.ContainsKey(typeName);
		}

		#region Conversion methods

		public static T ChangeType<T>(this object value)
		{
			return (T) ChangeType(value, typeof(T));
		}

		public static object ChangeType(object value, Type targetType)
		{
			// DBNull is returned unchanged whatever the target type, so callers can pass database
			// nulls through.
			if (DBNull.Value.Equals(value))
				return value;

			// Any value is turned into a Guid through its text form, so both strings and existing
			// Guids work as long as that text parses as a Guid.
			if (targetType == typeof(Guid))
				return new Guid(value.ToString());

			// Guids become upper-case hyphenated text without braces.
			if (targetType == typeof(string) && value is Guid)
				return ((Guid) value).ToString("D").ToUpperInvariant();

			if (targetType == typeof(DateTime) && value is string)
				return ConvertToDateTime(value.ToString());

			if (targetType == typeof(bool) && value is string)
				return BooleanParser.Parse(value.ToString());

			// Every other pair goes to Convert.ChangeType, which needs an IConvertible value. The
			// invariant culture makes "1.5" parse with a period as the decimal separator
			// regardless of the machine's settings.
			return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
		}

		public static object ChangeType(object value, TypeInformation targetType)
		{
			return ChangeType(value, GetType(targetType));
		}

		/// <summary>
		/// The time zone comes from the current query execution context when there is one,
		/// otherwise from the machine's local zone. General parsing is tried first and the database
		/// formats second; if both fail, FormatException is thrown.
		/// </summary>
		public static DateTime ConvertToDateTime(string value)
		{
			// 72926 - DateTime Conversion of a string/BETWEEN does not use local timezone set by preferences
			TimeZoneInfo localTimeZone = (QueryExecutionContext.Current?.LocalTimeZone) ?? TimeZoneInfo.Local;
	        if (DateTimeExtensions.TryParseDateTime(value, localTimeZone, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime result) || TryParseDatabaseDateTimeString(value, localTimeZone, out result))
                return result;

            throw new FormatException(string.Format("String {0} was not recognized as a valid DateTime", value));
		}

        /// <summary>
        /// Each pattern is an eight-digit date, a space, then hour, minute and second with one or
        /// two digits each; the second pattern adds up to seven optional fractional digits.
        /// </summary>
        private static readonly string[] DatabaseDateTimeParsingFormatStrings =
        {
            // Format returned by Oracle "yyyyMMddHH:mm:ss" and "yyyyMMddHH:mm:ss.fffffff"
            "yyyyMMdd H':'m':'s", "yyyyMMdd H':'m':'s'.'FFFFFFF"
        };

        /// <summary>
        /// These strings are treated as UTC and the parsed result is kept in UTC, unlike the
        /// general parse, which uses DateTimeStyles.None.
        /// </summary>
        private static bool TryParseDatabaseDateTimeString(string s, TimeZoneInfo localTimeZone, out DateTime result)
	    {
            return DateTimeExtensions.TryParseDateTimeExact(s, localTimeZone, DatabaseDateTimeParsingFormatStrings, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal|DateTimeStyles.AssumeUniversal, out result);
	    }
        
		#endregion Conversion methods

		/// <summary>
		/// Exposes a typed comparer through the object interface and coerces operands to T first.
		/// With the Int32 slot, a long 5 and an int 5 compare equal because the long is converted
		/// to int before comparing.
		/// </summary>
		private class EqualityComparerOfObjectAdapter<T> : IEqualityComparer<object>
		{
			private readonly IEqualityComparer comparer;

			/// <summary>
			/// Without an explicit comparer the default equality comparer for T is used; the String
			/// slot passes OrdinalIgnoreCase instead.
			/// </summary>
			public EqualityComparerOfObjectAdapter() : this(System.Collections.Generic.EqualityComparer<T>.Default) { }

			public EqualityComparerOfObjectAdapter(IEqualityComparer comparer)
			{
				this.comparer = comparer;
			}

			/// <summary>
			/// Only a cast of the stored comparer; GetTypeEqualityComparer&lt;T&gt; calls it with
			/// the same T, so the inner comparer is returned typed.
			/// </summary>
			public IEqualityComparer<TWhatever> GetComparer<TWhatever>()
			{
				return (IEqualityComparer<TWhatever>) this.comparer;
			}

			bool IEqualityComparer<object>.Equals(object x, object y)
			{
				// Conversion applies only when the runtime type is not exactly T; nulls are passed
				// through to the inner comparer unconverted.
				if (x != null && x.GetType() != typeof(T))
					x = ChangeType(x, typeof(T));
				if (y != null && y.GetType() != typeof(T))
					y = ChangeType(y, typeof(T));

				return this.comparer.Equals(x, y);
			}

			/// <summary>
			/// Hashing converts the same way Equals does, so values that compare equal after
			/// conversion also hash alike. DBNull hashes to 0 and null is rejected.
			/// </summary>
			int IEqualityComparer<object>.GetHashCode(object obj)
			{
				if (obj == null)
					throw new ArgumentNullException("obj");

				if (DBNull.Value.Equals(obj))
					return 0;

				if (obj.GetType() != typeof(T))
					obj = ChangeType(obj, typeof(T));

				return this.comparer.GetHashCode(obj);
			}
		}

		/// <summary>
		/// Pairs a type with its rank and a set of targets it must not implicitly convert to;
		/// GetCompatibleTypeInternal compares ranks and then consults that set.
		/// </summary>
		private class TypePrecedence
		{
			private TypeInformation type;
			private int precedence;
			/// <summary>
			/// Despite the name, holds the forbidden targets: any type in this set blocks an
			/// implicit conversion.
			/// </summary>
			private HashSet<TypeInformation> explicitConversions = new HashSet<TypeInformation>();

			public TypePrecedence(TypeInformation type, int precedence, params TypeInformation[] explicitConversionsTo)
			{
				this.type = type;
				this.precedence = precedence;

				foreach (TypeInformation prohibitedConversion in explicitConversionsTo)
					this.explicitConversions.Add(prohibitedConversion);
			}

			public TypeInformation DataType
			{
				get { return this.type; }
			}

			public int Precedence
			{
				get { return this.precedence; }
			}

			/// <summary>
			/// Everything not listed is allowed, including types that have no precedence entry at
			/// all.
			/// </summary>
			public bool CanImplicitelyConvertTo(TypeInformation to)
			{
				return !this.explicitConversions.Contains(to);
			}
		}
	}
}
