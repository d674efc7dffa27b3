/*
 * Reports whether a value is null, DBNull, a primitive, a string, a DateTime or a Guid, returning
 * false for every other type.
 */
using System;

namespace ValteMex.Database.Shared.Utils
{
    internal static class TypeHelper
    {
        public static bool IsObjectOfSupportedType(object o)
        {
            if (o == null || o == DBNull.Value)
            {
                return true;
            }

            Type type = o.GetType();

            // primitives are simple types, e.g. int, long, etc.
            if (type.IsPrimitive)
            {
                return true;
            }

            // Decimal and TimeSpan are neither primitive nor listed, so a value like 1.5m returns
            // false.
            if (type == typeof (string) ||
                type == typeof (DateTime) ||
                type == typeof (Guid))
            {
                return true;
            }

            return false;
        }
    }
}
