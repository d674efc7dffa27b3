/*
 * Converts between size text and numbers. The first Convert turns strings such as "512", "10MB",
 * "1.5 GB" or "50%" into a ulong, scaling by powers of 1024; the second formats a byte count as
 * text with the largest fitting unit up to TB.
 */
using System;
using System.Globalization;

namespace ValteMex.Netflow.Utils
{
    public class UnitConverter
    {
        public static ulong Convert(string value, float totalValueMB, bool canParsePercent)
        {
            if (string.IsNullOrEmpty(value))
            {
                return 0;
            }

            string[] splitVal = value.Trim().Split(new[] { ' ', '\t' });
            if (splitVal.Length == 1)
            {
                if (string.IsNullOrEmpty(splitVal[0]))
                {
                    return 0;
                }

                ulong result;
                // A plain integer is returned unscaled, as a byte count.
                if (ulong.TryParse(splitVal[0], out result))
                {
                    return result;
                }

                int index = 0;
                for (; index < splitVal[0].Length; index++)
                {
                    if (char.IsNumber(splitVal[0][index]) == false)
                        break;
                }

                // A token glued to its unit is split at the first non-digit, so "10MB" gives "10"
                // and "MB", but "1.5GB" gives units ".5GB", which fails the length check; decimals
                // need a space before the unit.
                if (index < 1)
                    throw new ArgumentException("The value must start with numeric value", "value");

                string valAndUnits = splitVal[0];
                splitVal = new[] { valAndUnits.Substring(0, index), valAndUnits.Substring(index) };
            }
            else
            {
                // Extra separators are allowed, as in "10  MB", but any non-empty middle token is
                // rejected.
                for (int i = 1; i < splitVal.Length - 1; i++)
                {
                    if (!string.IsNullOrEmpty(splitVal[i]))
                        throw new ArgumentException("The parameter must contain numeric value and units at most", "value");
                }
            }

            float valueMB = float.Parse(splitVal[0], CultureInfo.InvariantCulture);
            string units = splitVal[splitVal.Length - 1];
            if (units.Length > 2)
                throw new ArgumentException("Units length must be between 0 and 2", "value");
            if (units.Equals("KB", StringComparison.OrdinalIgnoreCase) ||
                units.Equals("K", StringComparison.OrdinalIgnoreCase))
            {
                valueMB *= 1024;
            }
            else if (units.Equals("MB", StringComparison.OrdinalIgnoreCase) ||
                     units.Equals("M", StringComparison.OrdinalIgnoreCase))
            {
                valueMB *= 1024 * 1024;
            }
            else if (units.Equals("GB", StringComparison.OrdinalIgnoreCase) ||
                     units.Equals("G", StringComparison.OrdinalIgnoreCase))
            {
                valueMB *= 1024 * 1024 * 1024;
            }
            else if (canParsePercent && units.Equals("%", StringComparison.OrdinalIgnoreCase))
            {
                // The percentage is taken of totalValueMB with no 1024 factor, so "50%" with a
                // total of 2048 returns 1024 in the unit of the total.
                valueMB = (valueMB * totalValueMB) / 100;
            }
            else if (!units.Equals("B", StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Unknown units", "value");
            }

            return (ulong)valueMB;
        }

		static readonly string[] suffixes =
		{
			"B", "KB", "MB", "GB", "TB"
		};

		public static string Convert(long bytes)
		{
			int counter = 0;
			double number = bytes;
			// Divides until below 1024 or TB is reached, using the absolute value so negatives
			// scale too: 1536 gives "1.5KB" and -2048 gives "-2KB"; the decimal separator follows
			// the current culture.
			while (System.Math.Abs(number) >= 1024 && counter + 1 < suffixes.Length)
			{
				counter++;
				number /= 1024;
			}
			return string.Format("{0:0.##}{1}", number, suffixes[counter]);
		}
	}
}
