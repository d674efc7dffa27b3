/*
 * Turns a database value into a nullable struct, mapping null and DBNull to null.
 */
using System;

namespace ValteMex.Orion.Core.Common.Data
{
    public class DataConverter
    {
        public static T? ConvertToNullable<T>(object value) where T : struct
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            // Unboxing throws InvalidCastException unless the boxed value is exactly T; for
            // example, a boxed int read as long? throws.
            return (T?)value;
        }
    }
}
