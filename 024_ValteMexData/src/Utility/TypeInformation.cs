using System;


namespace ValteMex.Data.Utility
{
    /// <summary>
    /// Describes a DataType plus an array flag. Equality and hashing use only these two fields; the
    /// CLR type and the display text are derived from them and cached at construction.
    /// </summary>
    public struct TypeInformation : IEquatable<TypeInformation>
    {
        private readonly DataType dataType;
        private readonly bool isArray;
        private readonly Type clrType;
        private readonly string toString;

        public TypeInformation(DataType type, bool isArray)
        {
            dataType = type;
            this.isArray = isArray;
            clrType = null;
            // Void has no CLR type, so clrType stays null and TypeMap.DataTypes is never looked up
            // for it.
            if (type != DataType.Void)
            {
                // Gives the mapped CLR type or its single-dimensional array type, e.g. the Int32
                // entry becomes that type's array.
                clrType = isArray ? TypeMap.DataTypes[type].MakeArrayType() : TypeMap.DataTypes[type];
            }

            // Built once here, so ToString does no work. For example, Int32 with isArray set gives
            // "Int32[]".
            toString = dataType + (isArray ? "[]" : string.Empty);
        }

        /// <summary>
        /// Each predefined value runs the constructor during type initialization, so
        /// TypeMap.DataTypes must hold an entry for every DataType used below except Void.
        /// </summary>
        public static readonly TypeInformation Blob = new TypeInformation(DataType.Blob, false);
        public static readonly TypeInformation Byte = new TypeInformation(DataType.Byte, false);
        public static readonly TypeInformation Boolean = new TypeInformation(DataType.Boolean, false);
        public static readonly TypeInformation Char = new TypeInformation(DataType.Char, false);
        public static readonly TypeInformation DateTime = new TypeInformation(DataType.DateTime, false);
        public static readonly TypeInformation Decimal = new TypeInformation(DataType.Decimal, false);
        public static readonly TypeInformation Double = new TypeInformation(DataType.Double, false);
        public static readonly TypeInformation Guid = new TypeInformation(DataType.Guid, false);
        public static readonly TypeInformation Int16 = new TypeInformation(DataType.Int16, false);
        public static readonly TypeInformation Int32 = new TypeInformation(DataType.Int32, false);
        public static readonly TypeInformation Int64 = new TypeInformation(DataType.Int64, false);
        public static readonly TypeInformation Single = new TypeInformation(DataType.Single, false);
        public static readonly TypeInformation String = new TypeInformation(DataType.String, false);
        public static readonly TypeInformation Type = new TypeInformation(DataType.Type, false);
        public static readonly TypeInformation Uri = new TypeInformation(DataType.Uri, false);
        public static readonly TypeInformation Void = new TypeInformation(DataType.Void, false);

        public static readonly TypeInformation BlobArray = new TypeInformation(DataType.Blob, true);
        public static readonly TypeInformation ByteArray = new TypeInformation(DataType.Byte, true);
        public static readonly TypeInformation BooleanArray = new TypeInformation(DataType.Boolean, true);
        public static readonly TypeInformation CharArray = new TypeInformation(DataType.Char, true);
        public static readonly TypeInformation DateTimeArray = new TypeInformation(DataType.DateTime, true);
        public static readonly TypeInformation DecimalArray = new TypeInformation(DataType.Decimal, true);
        public static readonly TypeInformation DoubleArray = new TypeInformation(DataType.Double, true);
        public static readonly TypeInformation GuidArray = new TypeInformation(DataType.Guid, true);
        public static readonly TypeInformation Int16Array = new TypeInformation(DataType.Int16, true);
        public static readonly TypeInformation Int32Array = new TypeInformation(DataType.Int32, true);
        public static readonly TypeInformation Int64Array = new TypeInformation(DataType.Int64, true);
        public static readonly TypeInformation SingleArray = new TypeInformation(DataType.Single, true);
        public static readonly TypeInformation StringArray = new TypeInformation(DataType.String, true);
        public static readonly TypeInformation TypeArray = new TypeInformation(DataType.Type, true);
        public static readonly TypeInformation UriArray = new TypeInformation(DataType.Uri, true);
        public static readonly TypeInformation VoidArray = new TypeInformation(DataType.Void, true);
        public static readonly TypeInformation NullType = new TypeInformation(DataType.Null, false);

        public DataType DataType
        {
            get { return dataType; }
        }

        public bool IsArray
        {
            get { return isArray; }
        }

        public Type ClrType
        {
            get { return clrType; }
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type
        /// </summary>
        /// <param name="obj"> An object to compare with this object.</param>
        /// <returns> true if the current object is equal to the other parameter;  otherwise, false. </returns>
        public override bool Equals(object obj)
        {
            // Null or any other type compares unequal.
            if (!(obj is TypeInformation))
                return false;

            return Equals((TypeInformation) obj);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type
        /// </summary>
        /// <param name="rhs"> An object to compare with this object.</param>
        /// <returns> true if the current object is equal to the other parameter;  otherwise, false. </returns>
        public bool Equals(TypeInformation rhs)
        {
            // The cached clrType is not compared. This agrees with ==, != and GetHashCode.
            return dataType == rhs.dataType && isArray == rhs.isArray;
        }

        /// <summary>
        /// Equal operator 
        /// </summary>
        /// <param name="lhs"> "Left hand side" type info to be compared. </param> 
        /// <param name="rhs"> "Right hand side" type info to be compared. </param> 
        /// <returns>Return true if "Left hand side" type info is equal with "Right hand side" type info, otherwise return false.</returns>
        public static bool operator ==(TypeInformation lhs, TypeInformation rhs)
        {
            return (lhs.dataType == rhs.dataType) && (lhs.isArray == rhs.isArray);
        }

        /// <summary>
        /// Inequality operator
        /// </summary>
        /// <param name="lhs"> "Left hand side" type info to be compared. </param>
        /// <param name="rhs"> "Right hand side" type info to be compared. </param>
        /// <returns>Return false if "Left hand side" type info is equal with "Right hand side" type info, otherwise return true.</returns>
        public static bool operator !=(TypeInformation lhs, TypeInformation rhs)
        {
            return (lhs.dataType != rhs.dataType) || (lhs.isArray != rhs.isArray);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>A hash code for the current object</returns>
        public override int GetHashCode()
        {
            // A bool hashes to 1 or 0, so the array flag only toggles the lowest bit of the enum's
            // hash.
            return dataType.GetHashCode() ^ isArray.GetHashCode();
        }

        public override string ToString()
        {
            // Void always prints as "Void", so VoidArray also prints "Void" even though it is not
            // equal to Void.
            return dataType == DataType.Void ? "Void" : toString;
        }
    }
}
