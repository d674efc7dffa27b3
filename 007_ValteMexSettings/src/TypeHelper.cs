/*
 * Converts stored setting values to a member's type. Null values and values already of that type
 * pass through unchanged, and enums parse by name ignoring case. TimeSpan parses with the
 * invariant culture, and other types go through Convert.ChangeType with the invariant culture.
 * Parse and conversion exceptions propagate to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValteMex.Settings
{
    internal static class TypeHelper
    {
        private static readonly Dictionary<Type, Func<object, object>> Converters = new Dictionary<Type, Func<object, object>>
        {
            [typeof(TimeSpan)] = value => TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture),
        };

        public static object Convert(object value, Type targetType)
        {
            if (targetType == null)
            {
                throw new ArgumentNullException(nameof(targetType));
            }

            if (value == null || targetType.IsInstanceOfType(value))
            {
                return value;
            }

            if (targetType.IsEnum)
            {
                // Enum.Parse also accepts numeric text and comma-separated flag names, such as
                // "Read, Write".
                return Enum.Parse(targetType, value.ToString(), true);
            }

            if (Converters.TryGetValue(targetType, out var converter))
            {
                return converter(value);
            }

            // Example: "1.5" converts to the double 1.5 whatever the thread's culture is.
            return System.Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }
    }
}
