using System;
using System.Collections.Generic;

namespace ValteMex.Data.Utility
{
    /// <summary>  
    /// Used to select a a native type that corresponds to
    /// a SWQL data type.  
    /// </summary>  
    internal static class TypeMap
    {
        /// <summary>
        /// the mapping of swql DataTypes to native system types
        /// </summary>
        public static Dictionary<DataType, Type> DataTypes = new Dictionary<DataType,Type>() { 
            { DataType.Blob, typeof(byte[]) }, 
            { DataType.Boolean, typeof(bool) }, 
            { DataType.Byte, typeof(byte) }, 
            { DataType.Char, typeof(char) }, 
            { DataType.DateTime, typeof(DateTime) }, 
            { DataType.Decimal, typeof(Decimal) }, 
            { DataType.Double, typeof(Double) }, 
            { DataType.Guid, typeof(Guid) }, 
            { DataType.Int16, typeof(Int16) }, 
            { DataType.Int32, typeof(Int32) }, 
            { DataType.Int64, typeof(Int64) }, 
            { DataType.Single, typeof(Single) }, 
            { DataType.String, typeof(string) },
            { DataType.Type, typeof(string) },
            { DataType.Uri, typeof(string) },
            { DataType.Null, typeof(object) },
        };
    }
}
