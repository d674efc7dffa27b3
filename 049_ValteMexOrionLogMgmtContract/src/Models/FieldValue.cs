/*
 * Wraps one field value, held as text, a number, a date, a string dictionary, a string array or a
 * list of numbers, with constructors and implicit operators that route each input into the
 * matching property. TypeToDataType maps a CLR type to a DataType, and the (object) and (string,
 * DataType) constructors use that DataType to choose the property, parsing strings with the
 * invariant culture. When no text was set, TextValue falls back to JSON of the dictionary or
 * string array, cached on first read, and ClearCache discards those caches.
 */
using Newtonsoft.Json;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public class FieldValue : IFieldValue
    {
        /// <summary>
        /// Backing field for KeyValueField; its setter must also drop keyValueFieldJson.
        /// </summary>
        private Dictionary<string, string> keyValueField;
        private string textValue;
        /// <summary>
        /// JSON caches filled on the first read of TextValue; null means not yet computed.
        /// </summary>
        private string keyValueFieldJson;
        private string stringArrayFieldJson;

        public FieldValue()
        {
        }

        /// <summary>
        /// Returns null for a null array and an empty list for an empty one; otherwise each element
        /// becomes an invariant-culture string that the (string, DataType) constructor parses back,
        /// so an int[] {5, 7} yields two Numeric values, 5 and 7.
        /// </summary>
        public static IList<FieldValue> ToFieldValueList<T>(T[] values)
        {
            if (values == null)
            {
                return null;
            }

            var list = new List<FieldValue>();
            if (!values.Any())
            {
                return list;
            }

            var dataType = TypeToDataType(typeof(T));
            foreach (var value in values)
            {
                list.Add(new FieldValue(Convert.ToString(value, CultureInfo.InvariantCulture), dataType));
            }
            return list;
        }

        /// <summary>
        /// A null type maps to Text; the listed integer and floating type codes map to Numeric, and
        /// any other code, including Decimal, Boolean, Char and String, maps to Text.
        /// </summary>
        public static DataType TypeToDataType(Type type)
        {
            if (type == null)
            {
                return DataType.Text;
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.SByte:
                case TypeCode.Single:
                    return DataType.Numeric;

                case TypeCode.DateTime:
                    return DataType.DateTime;

                default:
                    return DataType.Text;
            }
        }

        /// <summary>
        /// A null value gives a null type, hence Text, and the next constructor then stores an
        /// empty string.
        /// </summary>
        public FieldValue(object value) : this(value, TypeToDataType(value?.GetType()))
        {
        }

        public FieldValue(object value, DataType type)
        {
            // Null becomes an empty TextValue, not null, whatever type was requested.
            if (value == null)
            {
                TextValue = string.Empty;
                return;
            }

            switch (type)
            {
                case DataType.Numeric:
                    // Parses the value's ToString text with the current culture, unlike the string
                    // overload below.
                    NumericValue = double.Parse(value.ToString());
                    break;

                case DataType.DateTime:
                    // Unboxing cast: throws InvalidCastException unless value holds a DateTime.
                    DateValue = (DateTime)value;
                    break;

                default:
                    TextValue = value.ToString();
                    break;
            }
        }

        public FieldValue(string value, DataType type)
        {
            // Numeric and DateTime parse with the invariant culture and throw on null or malformed
            // text; any other type keeps the string as it is, null included.
            switch (type)
            {
                case DataType.Numeric:
                    NumericValue = double.Parse(value, CultureInfo.InvariantCulture);
                    break;

                case DataType.DateTime:
                    DateValue = DateTime.Parse(value, CultureInfo.InvariantCulture);
                    break;

                default:
                    TextValue = value;
                    break;
            }
        }

        public FieldValue(string value)
        {
            TextValue = value;
        }

        public FieldValue(DateTime? value)
        {
            DateValue = value;
        }

        public FieldValue(double? value)
        {
            NumericValue = value;
        }

        public FieldValue(Dictionary<string, string> pairs)
        {
            KeyValueField = pairs;
        }

        public FieldValue(string[] stringArray)
        {
            StringArrayField = stringArray;
        }

        /// <summary>
        /// NumericList has no setter, so this constructor is the only way to fill it.
        /// </summary>
        public FieldValue(IList<double> numericList)
        {
            NumericList = numericList;
        }

        public Dictionary<string, string> KeyValueField
        {
            get
            {
                return keyValueField;
            }
            set
            {
                keyValueField = value;
                // Drops the cached JSON so that TextValue serializes the new dictionary.
                keyValueFieldJson = null;
            }
        }
        public IList<double> NumericList { get; }
        /// <summary>
        /// Its setter leaves stringArrayFieldJson untouched, so after replacing the array call
        /// ClearCache before reading TextValue.
        /// </summary>
        public string[] StringArrayField { get; set; }
        public double? NumericValue { get; set; }
        public DateTime? DateValue { get; set; }
        /// <summary>
        /// Skipped by Json.NET serialization.
        /// </summary>
        [JsonIgnore]
        public byte[] ByteArray { get; set; }

        public string TextValue
        {
            get
            {
                // Precedence is explicit text, then dictionary JSON, then string array JSON, then
                // null; for example, with no text and KeyValueField {"a":"1"}, the first read
                // serializes and caches {"a":"1"}.
                if (textValue != null)
                {
                    return textValue;
                }
                if (KeyValueField != null && keyValueFieldJson != null)
                {
                    return keyValueFieldJson;
                }
                if (KeyValueField != null)
                {
                    keyValueFieldJson = JsonConvert.SerializeObject(KeyValueField);
                    return keyValueFieldJson;
                }
                if (StringArrayField != null && stringArrayFieldJson != null)
                {
                    return stringArrayFieldJson;
                }
                if (StringArrayField != null)
                {
                    stringArrayFieldJson = JsonConvert.SerializeObject(StringArrayField);
                    return stringArrayFieldJson;
                }

                return null;
            }
            set
            {
                // Setting null brings back the JSON fallback for a dictionary or array value.
                textValue = value;
            }
        }

        /// <summary>
        /// Needed after changing the dictionary's or array's contents in place, since neither cache
        /// notices such changes.
        /// </summary>
        public void ClearCache()
        {
            keyValueFieldJson = null;
            stringArrayFieldJson = null;
        }

        public override string ToString()
        {
            // A number wins over a date and a date over text; both are formatted with the current
            // culture.
            if (NumericValue.HasValue)
            {
                return NumericValue.ToString();
            }
            if (DateValue.HasValue)
            {
                return DateValue.ToString();
            }

            return TextValue;
        }
        /// <summary>
        /// These conversions dereference fieldValue, so a null FieldValue throws
        /// NullReferenceException.
        /// </summary>
        public static implicit operator double? (FieldValue fieldValue)
        {
            return fieldValue.NumericValue;
        }

        /// <summary>
        /// Returns 0 when no number is held.
        /// </summary>
        public static implicit operator double(FieldValue fieldValue)
        {
            return fieldValue.NumericValue.GetValueOrDefault();
        }

        public static implicit operator string(FieldValue fieldValue)
        {
            return fieldValue.TextValue;
        }

        public static implicit operator DateTime?(FieldValue fieldValue)
        {
            return fieldValue.DateValue;
        }

        /// <summary>
        /// Returns default(DateTime) when no date is held.
        /// </summary>
        public static implicit operator DateTime(FieldValue fieldValue)
        {
            return fieldValue.DateValue.GetValueOrDefault();
        }

        public static implicit operator FieldValue(string value)
        {
            return new FieldValue(value);
        }

        /// <summary>
        /// Binds to the DateTime? constructor, so the value lands in DateValue.
        /// </summary>
        public static implicit operator FieldValue(DateTime value)
        {
            return new FieldValue(value);
        }

        /// <summary>
        /// This and each numeric operator below bind to the double? constructor, because the
        /// argument converts implicitly to double? and that conversion beats object; the value is
        /// stored in NumericValue, so an int 3 becomes 3.0.
        /// </summary>
        public static implicit operator FieldValue(byte value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(double value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(short value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(int value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(long value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(sbyte value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(float value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(ushort value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(uint value)
        {
            return new FieldValue(value);
        }

        public static implicit operator FieldValue(ulong value)
        {
            return new FieldValue(value);
        }
    }
}
