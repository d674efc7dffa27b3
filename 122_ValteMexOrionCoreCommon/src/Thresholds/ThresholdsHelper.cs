/*
 * Provides shared helpers for threshold values: rounding for display, parsing and formatting with
 * the invariant culture, and a sentinel scheme that marks a threshold as disabled. A Less-type
 * threshold counts as disabled at 32767 or above. A Greater, Equal or NotEqual one counts as
 * disabled at -32768 or below. GetDisabledValue returns the matching sentinel, which
 * CalculateEnabled then reads back as false.
 */
using ValteMex.Orion.Core.Common.Models.Thresholds;
using System;
using System.Globalization;

namespace ValteMex.Orion.Core.Common.Thresholds
{
    public static class ThresholdsHelper
    {
        const double EnabledMax = 32767.0;
        const double EnabledMin = -32768.0;

        /// <summary>
		/// round thresholds to number of digits base on whole numbers in values
		/// </summary>
		public static double RoundThresholdsValue(double values)
		{
			// Whole values keep no decimals and others keep two: 5.0 stays 5 and 3.14159 becomes
			// 3.14. Math.Round rounds midpoints to even by default.
			int valueDigits = (values % 1 == 0) ? 0 : 2;
			double roundedValue = Math.Round(values, valueDigits);
			return roundedValue;
		}
        /// <summary>
		/// round thresholds to number of digits base on whole numbers in values
		/// </summary>
		public static void RoundThresholdsValues(double min, double max, double warning, double critical, out double warningRounded, out double criticalRounded)
		{
            // Rounding starts at zero digits when min and max are both whole, else at two, and
            // adds a digit while warning and critical still round equal. Example: min 0, max 100,
            // warning 80.4 and critical 80.2 both give 80 at zero digits, then 80.4 and 80.2 at
            // one. The last pass rounds to nine digits, so equal inputs end rounded there.
            int digitsCount = (min % 1 == 0 && max % 1 == 0) ? 0 : 2;
            // increase rounding digits until we get at least one different rouneded thresholds.
			do
			{
				warningRounded = Math.Round(warning, digitsCount);
				criticalRounded = Math.Round(critical, digitsCount);
                ++digitsCount;
			} while (warningRounded == criticalRounded && digitsCount < 10);
		}


        /// <summary>
        /// is value is numeric according to invariant numb style
        /// </summary>
        public static bool IsNumeric(string textValue, out double numericValue)
        {
			// NumberStyles.Number accepts signs, a '.' decimal point and ',' group separators but
			// no exponent, so "1,000.5" parses to 1000.5 and "1e3" fails.
			return double.TryParse(textValue, NumberStyles.Number, CultureInfo.InvariantCulture, out numericValue);
        }

        public static bool IsNumeric(string textValue, bool enabled, out double numericValue)
        {
			numericValue = 0;
			// A disabled threshold always counts as valid, and its value stays 0 without parsing.
			return enabled ? IsNumeric(textValue, out numericValue) : true;
        }

		public static double ToNumeric(string textValue)
		{
			// Uses the same format as IsNumeric but throws FormatException instead of returning
			// false.
			return double.Parse(textValue, NumberStyles.Number, CultureInfo.InvariantCulture);
		}
		
		public static string FromNumeric(double? value)
		{
			if (!value.HasValue)
			{
				// A missing value formats as an empty string.
				return string.Empty;
			}

			return FromNumeric(value.Value);
		}

		public static string FromNumeric(double value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

        public static bool CalculateEnabled(double value, ThresholdOperatorEnum op)
        {
            switch (op)
            {
                case ThresholdOperatorEnum.Less:
                case ThresholdOperatorEnum.LessSuppress:
                    return (value < EnabledMax);
                case ThresholdOperatorEnum.Greater:
                case ThresholdOperatorEnum.GreaterSuppress:
                case ThresholdOperatorEnum.Equal:  // Equal & NotEqual acts like greater
                case ThresholdOperatorEnum.NotEqual:
                    return (value > EnabledMin);
            }
            // Any other value, such as an unknown number cast from int, throws.
            throw new ArgumentException(string.Format("Invalid operator {0}", op));
        }

        public static int GetDisabledValue(ThresholdOperatorEnum op)
        {
            switch (op)
            {
                case ThresholdOperatorEnum.Less:
                case ThresholdOperatorEnum.LessSuppress:
                    return (int)EnabledMax;
                case ThresholdOperatorEnum.Greater:
                case ThresholdOperatorEnum.GreaterSuppress:
                case ThresholdOperatorEnum.Equal:  // Equal & NotEqual acts like greater
                case ThresholdOperatorEnum.NotEqual:
                    return (int)EnabledMin;
            }
            throw new ArgumentException(string.Format("Invalid operator {0}", op));
        }

        // for backward compatibility reasons
        public static bool CalculateEnabled(double value, int op)
        {
            // The int is cast without a range check, so an unknown number reaches the
            // ArgumentException.
            return CalculateEnabled(value, (ThresholdOperatorEnum)op);
        }
        // for backward compatibility reasons
        public static int GetDisabledValue(int op)
        {
            return GetDisabledValue((ThresholdOperatorEnum)op);
        }
    }
}
