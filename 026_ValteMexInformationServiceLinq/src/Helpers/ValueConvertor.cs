using System;
using System.ComponentModel;
using System.Globalization;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// based on TypeConverter. It also provides generelized support for nullable values and arrays.
    /// </summary>
    internal static class ValueConvertor
    {
        /// <summary>
        /// The static constructor runs before any conversion, so bool values always go through
        /// CustomBooleanConverter instead of the default BooleanConverter.
        /// </summary>
        static ValueConvertor()
        {
            RegisterTypeConverter<bool, CustomBooleanConverter>();
        }

        /// <summary>
        /// Returns a culture-aware parser for numeric types (nullable ones unwrapped first), or
        /// null for any other type so the caller falls back to a TypeConverter.
        /// </summary>
        private static INumberConverter NumberConverterFactory(Type type)
        {
            // Unwrapping lets int? and int share one parser; an empty input for either becomes
            // null in ChangeType.
            type = Nullable.GetUnderlyingType(type) ?? type;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    return new NumberConverter<sbyte>(sbyte.Parse);
                case TypeCode.Byte:
                    return new NumberConverter<byte>(byte.Parse);
                case TypeCode.Single:
                    return new NumberConverter<float>(float.Parse);
                case TypeCode.Decimal:
                    return new NumberConverter<decimal>(decimal.Parse);
                case TypeCode.Double:
                    return new NumberConverter<double>(double.Parse);
                case TypeCode.Int16:
                    return new NumberConverter<short>(short.Parse);
                case TypeCode.Int32:
                    return new NumberConverter<int>(int.Parse);
                case TypeCode.Int64:
                    return new NumberConverter<long>(long.Parse);
                case TypeCode.UInt16:
                    return new NumberConverter<ushort>(ushort.Parse);
                case TypeCode.UInt32:
                    return new NumberConverter<uint>(uint.Parse);
                case TypeCode.UInt64:
                    return new NumberConverter<ulong>(ulong.Parse);
                default:
                    return null;
            }
        }

        /// <summary>
        /// converts a value to a target type either by a TypeConverter or special code if the TypeConvertor does not fit our needs.
        /// </summary>
        public static T ChangeType<T>(object value, CultureInfo cultureInfo = null)
        {
            return (T)ChangeType(typeof(T), value, cultureInfo);
        }

        /// <summary>
        /// converts a value to a target type either by a TypeConverter or special code if the TypeConvertor does not fit our needs.
        /// </summary>
        public static object ChangeType(Type t, object value, CultureInfo cultureInfo = null)
        {
            // Values are read with the invariant culture unless a culture is given, so "1.5"
            // parses the same on every machine.
            if (cultureInfo == null)
            {
                cultureInfo = CultureInfo.InvariantCulture;
            }

            object propertyValue;
            if (t.IsArray == false)
            {
                var numberConverter = NumberConverterFactory(t);
                if (numberConverter != null)
                {
                    // Empty or missing numeric text yields null instead of a parse error; for a
                    // non-nullable numeric T the generic overload then throws when unboxing null.
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        return null;
                    }

                    propertyValue = numberConverter.ConvertFrom(cultureInfo, value.ToString());
                }
                else
                {
                    // TypeDescriptor.GetConverter picks up converters registered through
                    // RegisterTypeConverter, including the bool converter added in the static
                    // constructor.
                    propertyValue = TypeDescriptor.GetConverter(t).ConvertFrom(null, cultureInfo, value);
                }

                // Every DateTime result is turned into UTC before it is returned.
                propertyValue = ConvertToUtcDateTimeIfNeeded(propertyValue);

                return propertyValue;
            }

            // special case for byte[] binary
            if (t == typeof(byte[]))
            {
                // byte[] is sent as one base64 string, not as an array of items, so it is handled
                // before the general array case.
                return Convert.FromBase64String(value.ToString());
            }

            // basic case for arrays
            var input = value as string[];
            // A value that is not a string[] (including null) gives an empty array of the element
            // type, not an exception.
            var itemCount = input == null ? 0 : input.Length;
            var output = Array.CreateInstance(t.GetElementType(), itemCount);
            for (var i = 0; i < itemCount; i++)
            {
                // Each item is converted recursively with the same culture, so number and nullable
                // rules apply per element.
                output.SetValue(ChangeType(t.GetElementType(), input[i], cultureInfo), i);
            }

            return output;
        }

        /// <summary>
        /// Non-DateTime values pass through unchanged; a DateTime of Unspecified kind is treated as
        /// local time by ToUniversalTime.
        /// </summary>
        public static object ConvertToUtcDateTimeIfNeeded(object value)
        {
            if (!(value is DateTime))
            {
                return value;
            }

            // all swis datetime entities are in utc
            return ((DateTime)value).ToUniversalTime();
        }

        /// <summary>
        /// This method associates an class or base type with a specific type converter. It is not necessary to use this method if you interact only with self-made classes.
        /// </summary>
        public static void RegisterTypeConverter<T, TC>() where TC : TypeConverter
        {
            // Registration affects TypeDescriptor for the whole process, not only this class.
            TypeDescriptor.AddAttributes(typeof(T), new TypeConverterAttribute(typeof(TC)));
        }
    }
}
