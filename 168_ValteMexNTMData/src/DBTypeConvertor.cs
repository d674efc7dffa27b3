using System;
using System.Collections.Generic;
using System.Data;

namespace ValteMex.NTM.Data
{
    /// <summary>
    /// The database types of the .NET types that discovered node fields are stored as.
    /// </summary>
    public static class DBTypeConvertor
    {
        private static readonly Dictionary<Type, DbType> Types = new Dictionary<Type, DbType>
        {
            { typeof(string), DbType.String },
            { typeof(int), DbType.Int32 },
            { typeof(int?), DbType.Int32 },
            { typeof(long), DbType.Int64 },
            { typeof(long?), DbType.Int64 },
            { typeof(short), DbType.Int16 },
            { typeof(byte), DbType.Byte },
            { typeof(bool), DbType.Boolean },
            { typeof(bool?), DbType.Boolean },
            { typeof(decimal), DbType.Decimal },
            { typeof(double), DbType.Double },
            { typeof(float), DbType.Single },
            { typeof(DateTime), DbType.DateTime },
            { typeof(DateTime?), DbType.DateTime },
            { typeof(Guid), DbType.Guid },
            { typeof(Guid?), DbType.Guid },
            { typeof(byte[]), DbType.Binary }
        };

        public static bool IsSupportedNETType(Type type)
        {
            return type != null && Types.ContainsKey(type);
        }

        public static DbType ToDbType(Type type)
        {
            return Types[type];
        }
    }
}
