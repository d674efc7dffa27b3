/*
 * Generic enum helpers that first check at run time that the type argument is an enum, throwing
 * ArgumentException otherwise, and then defer to Enum.GetValues or Enum.GetName.
 */
using System;
using System.Linq;

namespace ValteMex.Administration.Utils
{
    public static class EnumTools
    {
        public static T[] GetAllValues<T>()
        {
            ThrowIfNotEnum<T>();

            return (from object item in Enum.GetValues(typeof(T)) select (T)item).ToArray();
        }

        /// <summary>
        /// This is an extension on any T, so a non-enum type compiles and is only rejected when the
        /// method is called.
        /// </summary>
        public static string GetName<T>(this T value)
        {
            ThrowIfNotEnum<T>();

            return Enum.GetName(typeof(T), value);
        }

        private static void ThrowIfNotEnum<T>()
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("Type must be enum");
            }
        }
    }
}
