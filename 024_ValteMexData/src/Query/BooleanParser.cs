using System;
using System.Globalization;

namespace ValteMex.Data.Query
{
    /// <summary>
    /// Convert a value, in the form of a string, to its <see cref="Boolean"/> equivalent
    /// </summary>
    /// <remarks>
    /// Catches situation where Boolean.Parse fails due to integer value passed in.
    /// </remarks>
    /// <example>
    /// var boolFromString = BooleanParser.Parse("true");
    /// var boolFromInteger = BooleanParser.Parse("1");
    /// </example>
    internal class BooleanParser
    {
        #region Static methods

        /// <summary>
        /// Convert a value, in the form of a string, to its <see cref="Boolean"/> equivalent
        /// </summary>
        /// <param name="value">The string value to be converted</param>
        /// <returns>The boolean equivalent to the value param</returns>
        /// <exception cref="ArgumentNullException">Thrown if value is null</exception>
        /// <exception cref="FormatException">Input value is not a valid <see cref="Boolean"/></exception>
        public static bool Parse(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            bool boolValue;
            // Boolean.TryParse accepts "true" and "false" in any case and ignores surrounding
            // white space.
            if (!Boolean.TryParse(value, out boolValue))
            {
                int intValue;
                // Parsing uses the invariant culture, so the result does not depend on the current
                // locale.
                if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                {
                    // Zero gives false and any other integer gives true; for example, "-5" gives
                    // true.
                    boolValue = Convert.ToBoolean(intValue);
                }
                else
                {
                    throw new FormatException("String was not recognized as a valid Boolean.");
                }
            }
            return boolValue;
        }

        #endregion
    }
}
