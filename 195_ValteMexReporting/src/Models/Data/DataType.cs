using System.Runtime.Serialization;
using System;
using System.ComponentModel;

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Data types supported in Reporting
    /// </summary>
    [DataContract]
    public sealed class DataType : IEquatable<DataType>
    {
        /// <summary>
        /// A default, parameterless constructor for deserialization purposes
        /// </summary>
        public DataType()
        {
            // Just for serialization
        }

        /// <summary>
        /// Create a new data type using a string name (i.e. "System.DateTime") for determining what the type represents
        /// </summary>
        /// <param name="typeName">The type of data represented (i.e. the string name of a type that can be found via <see cref="System.Type.GetType()"/>)</param>
        public DataType(string typeName)
        {
            // An empty name is rejected the same way as null, so the exception type does not tell
            // the two cases apart.
            if (string.IsNullOrEmpty(typeName))
            {
                throw new ArgumentNullException("typeName");
            }

            // Interning lets equal names built here share one string instance, so InnerEquals can
            // usually stop at the reference check; names set later through the Data setter or by
            // deserialization are not interned.
            Data = string.Intern(typeName);
        }

        #region Members
        /// <summary>
        /// The raw type representation
        /// </summary>
        [DataMember]
        public string Data { get; set; }

        #endregion

        /// <summary>
        /// String data type, that is one that will be simply straight text (no conversions or formatting required)
        /// </summary>
        public static readonly DataType String = new DataType("System.String");

        /// <summary>
        /// A DateTime data type, most commonly represented as (but not limited to) a Unix Epoch DateTime (numeric), ISO 8601, or basic RFC4517 (Year Month Day with no delimiters)
        /// </summary>
        public static readonly DataType DateTime = new DataType("System.DateTime");

        /// <summary>
        /// A integer data type
        /// </summary>
        public static readonly DataType Integer = new DataType("System.Int32");

        /// <summary>
        /// A 16-bit integer data type
        /// </summary>
        public static readonly DataType Integer16 = new DataType("System.Int16");

        /// <summary>
        /// A 64-bit integer data type
        /// </summary>
        public static readonly DataType Integer64 = new DataType("System.Int64");

        /// <summary>
        /// A bool data type
        /// </summary>
        public static readonly DataType Boolean = new DataType("System.Boolean");

        /// <summary>
        /// A char data type
        /// </summary>
        public static readonly DataType Char = new DataType("System.Char");

        /// <summary>
        /// A guid data type
        /// </summary>
        public static readonly DataType Guid = new DataType("System.Guid");
        
        /// <summary>
        /// An double data type
        /// </summary>
        public static readonly DataType Double = new DataType("System.Double");

        /// <summary>
        /// An single data type
        /// </summary>
        public static readonly DataType Single = new DataType("System.Single");

        /// <summary>
        /// A 1-byte data type
        /// </summary>
        public static readonly DataType Byte = new DataType("System.Byte");

        /// <summary>
        /// A byte array data type
        /// </summary>
        public static readonly DataType ByteArray = new DataType("System.Byte[]");


        /// <summary>
        /// A private method used to compare two strings initially by reference and if needed by value (bit more expensive but needed to avoid issues with serialization and deserialization)
        /// </summary>
        /// <param name="left"><param>
        /// <param name="right"><param>
        /// <returns>true if equal</returns>
        static bool InnerEquals(string left, string right)
        {
            // The reference check is only a shortcut; string.Equals still gives an ordinal,
            // case-sensitive comparison, so "system.int32" and "System.Int32" differ.
            return ReferenceEquals(left, right) || string.Equals(left, right); // Quick compare by ref instead of by value (expensive with lots of data, especially lots of Tags)
        }

        #region Operators
        /// <summary>
        /// Compare two <see cref="DataType"/>'s for equality, if the contents are equal this returns true
        /// </summary>
        /// <param name="left"><param>
        /// <param name="right"><param>
        /// <returns>true if both data types are equal</returns>
        public static bool operator ==(DataType left, DataType right)
        {
            // Equality is defined as the negation of != so that the null handling lives in one
            // place.
            return !(left != right);
        }

        /// <summary>
        /// Compare two <see cref="DataType"/>'s for inequality, if the contents are different this returns false
        /// </summary>
        /// <param name="left"><param>
        /// <param name="right"><param>
        /// <returns>false if both data types are equal</returns>        
        public static bool operator !=(DataType left, DataType right)
        {
            // This also covers both sides being null, which counts as equal.
            if (ReferenceEquals(left, right))
            {
                return false; // Quick compare by ref instead of by value (expensive with lots of data, especially lots of Tags)
            }

            // Exactly one side is null at this point, because two nulls were caught by the
            // reference check.
            if (ReferenceEquals(left, null) || ReferenceEquals(right, null))
            {
                return true;
            }

            return !InnerEquals(left.Data, right.Data);
        }

        /// <summary>
        /// Get a string representation of the type.  This is the fully qualified type name (i.e. 'System.DateTime'). This method will return null if the DataType passed in is null.
        /// </summary>
        /// <param name="a"><param>
        /// <returns>string value</returns> 
        public static explicit operator string(DataType a)
        {
            // The cast to DataType makes this call the overloaded == rather than compare against a
            // string, so a null instance returns null instead of throwing.
            if (a == null)
            {
                return null;
            }

            return a.Data;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Compare one <see cref="DataType"/> for equality against another <see cref="DataType"/>
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if they are equal</returns>
        public bool Equals(DataType other)
        {
            // This uses the overloaded operator, which returns true when other is null, so the
            // method returns false.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return InnerEquals(Data, other.Data);
        }

        /// <summary>
        /// Compare one <see cref="DataType"/> for equality against another <see cref="object"/>, in order to be equal the object must either be another <see cref="DataType"/> or a <see cref="string"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if they are equal</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            
            DataType other = obj as DataType;
            // When obj is not a DataType it is compared as a raw type name, so
            // Equals("System.Int32") can be true. The reverse, string.Equals against a DataType,
            // is false, so equality is not symmetric.
            if (other == null)
            {
                return InnerEquals(Data, obj as string);
            }

            return InnerEquals(Data, other.Data);
        }


        /// <summary>
        /// Gets the hash code of the type
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // This throws when Data is null, as it can be after the parameterless constructor. The
            // hash is case-sensitive to match InnerEquals.
            return Data.GetHashCode();
        }

        /// <summary>
        /// Gets a string that represents the type
        /// </summary>
        /// <returns>the full name of the type, i.e. "System.Int32"</returns>
        public override string ToString()
        {
            return Data;
        }

        /// <summary>
        /// Try to parse a typed result from a value
        /// </summary>
        /// <param name="value">The value to parse</param>
        /// <param name="result">The result object</param>
        /// <returns>True if the value could be parsed to that data type</returns>
        public bool TryParse(string value, out object result)
        {
            try
            {
                // Type.GetType returns null for a name it cannot resolve. Any exception from the
                // lookup or from the conversion is caught below and reported as false.
                TypeConverter converter = TypeDescriptor.GetConverter(Type.GetType(Data));
                    // This parses with the current culture, so "1,5" may parse as a Double on one
                    // machine and fail on another.
                    result = converter.ConvertFromString(value);
                    return true;


                // Either of those can throw if the value isn't right (or types don't match, e.g. int and string are endpoints)
            }
            catch
            {
            }

            // result is always set before returning, as the out parameter requires.
            result = null;
            return false;
        }


        /// <summary>
        /// Try to parse a typed result from a value using the invariant culture
        /// </summary>
        /// <param name="value">The value to parse</param>
        /// <param name="result">The result object</param>
        /// <returns>True if the value could be parsed to that data type</returns>
        public bool TryParseInvariant(string value, out object result)
        {
            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(Type.GetType(Data));
                // Unlike TryParse, the outcome here does not depend on the current thread culture.
                result = converter.ConvertFromInvariantString(value);
                return true;

                // Either of those can throw if the value isn't right (or types don't match, e.g. int and string are endpoints)
            }
            catch
            {
            }

            result = null;
            return false;
        }

        #endregion

    }
}
