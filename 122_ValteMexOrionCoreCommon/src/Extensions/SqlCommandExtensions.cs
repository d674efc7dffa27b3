/*
 * Adds typed parameters to a SqlCommand. DateTime values are sent as DateTime2, enums as their
 * underlying integer type, and null nullables as DBNull. Strings are checked for a SQL string type
 * and for the declared length, and integer sequences go through a table-valued parameter factory.
 */
using ValteMex.Orion.Core.Common.DALs.Parameter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Extensions
{
    public static class SqlCommandExtensions
    {
        /// <summary>
        /// Size -1 means an unbounded length such as nvarchar(max) in SqlClient; it also skips the
        /// length check.
        /// </summary>
        public static readonly int MAX = -1;
        
        public static void AddParameterWithValue<T>(this SqlCommand command, string parameterName, T value, SqlDbType sqlDbType) where T : struct
        {
            command.Parameters.Add(parameterName, sqlDbType).Value = value;
        }
        
        public static void AddParameterWithValue<T>(this SqlCommand command, string parameterName, T value) where T : struct
        {
            var type = typeof(T);
            if (type.Equals(typeof(DateTime)))
            {
                // Added with an explicit DateTime2 type, so SqlClient does not infer the older
                // DateTime type as AddWithValue would.
                command.Parameters.Add(parameterName, SqlDbType.DateTime2, 7).Value = value;
            }
            else if (type.IsEnum)
            {
                // Example: an int-based enum value 2 is added as int 2, and AddWithValue infers
                // the SQL type from that integer.
                var underlyingValue = Convert.ChangeType(value, Enum.GetUnderlyingType(type));
                command.Parameters.AddWithValue(parameterName, underlyingValue);
            }
            else
            {
                command.Parameters.AddWithValue(parameterName, value);
            }
        }
        
        public static void AddNullableParameterWithValue<T>(this SqlCommand command, string parameterName, T? value) where T : struct
        {
            var type = typeof(T);
            // Null becomes DBNull.Value, so a null DateTime is still added with the DateTime2
            // type.
            var valueToInsert = value == null ? (object)DBNull.Value : value.Value;
            if (type.Equals(typeof(DateTime)))
            {
                command.Parameters.Add(parameterName, SqlDbType.DateTime2, 7).Value = valueToInsert;
            }
            else if (type.IsEnum && value.HasValue)
            {
                // A null enum skips this branch and is added as DBNull by the else branch.
                valueToInsert = Convert.ChangeType(value.Value, Enum.GetUnderlyingType(type));
                command.Parameters.AddWithValue(parameterName, valueToInsert);
            }
            else
            {
                command.Parameters.AddWithValue(parameterName, valueToInsert);
            }
        }

        public static void AddStringNullableParameterWithValue(this SqlCommand command, string parameterName, string value, SqlDbType sqlDbType, int size)
        {
            // The SQL type is validated even when the value is null; the length is checked only
            // for non-null values.
            AssertValidStringType(sqlDbType);
            if (value == null)
            {
                command.Parameters.Add(parameterName, sqlDbType, size).Value = DBNull.Value;
            }
            else
            {
                AssertValidStringLenght(value, size);
                command.Parameters.Add(parameterName, sqlDbType, size).Value = value;
            }
        }

        public static void AddStringNullableParameterWithValue(this SqlCommand command, string parameterName, string value)
        {
            AddStringNullableParameterWithValue(command, parameterName, value, SqlDbType.NVarChar, MAX);
        }

        public static void AddStringParameterWithValue(this SqlCommand command, string parameterName, string value, SqlDbType sqlDbType, int size)
        {
            if (value == null)
            {
                // Null is rejected, and the message points callers to the nullable variant.
                throw new ArgumentNullException(nameof(value), $"Parameter '{nameof(value)}' can't be 'null'. Use {nameof(AddStringNullableParameterWithValue)} extension method to insert {nameof(DBNull)}.{nameof(DBNull.Value)}.");
            }

            AssertValidStringType(sqlDbType);
            AssertValidStringLenght(value, size);
            command.Parameters.Add(parameterName, sqlDbType, size).Value = value;
        }

        public static void AddStringParameterWithValue(this SqlCommand command, string parameterName, string value)
        {
            AddStringParameterWithValue(command, parameterName, value, SqlDbType.NVarChar, MAX);
        }

        public static void AddTableValuedParameterWithValue(this SqlCommand command, string parameterName, IEnumerable<int> value)
        {
            SqlParameter param = IntegerTableValuedParameterFactory.Instance.CreateParameter(parameterName, value);
            command.Parameters.Add(param);
        }

        private static void AssertValidStringType(SqlDbType sqlDbType)
        {
            // Only these character types are accepted; any other SqlDbType throws
            // ArgumentException.
            var validStringTypes = new[] { SqlDbType.VarChar, SqlDbType.NVarChar, SqlDbType.Char, SqlDbType.NChar, SqlDbType.Text, SqlDbType.NText };
            if (!validStringTypes.Contains(sqlDbType))
            {
                throw new ArgumentException($"The '{nameof(sqlDbType)}' parameter is not valid string type.", nameof(sqlDbType));
            }
        }

        private static void AssertValidStringLenght(string value, int size)
        {
            // Example: size 10 with an 11-character value throws, while exactly 10 characters
            // pass; size MAX skips the check.
            if (size != MAX && value.Length > size)
            {
                throw new ArgumentException($"The length of '{nameof(value)}' parameter is greater than provided size.", nameof(value));
            }
        }
    }
}
