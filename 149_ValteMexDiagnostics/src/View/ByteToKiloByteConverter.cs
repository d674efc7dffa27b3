using System;
using System.Globalization;

namespace ValteMex.Diagnostics.View
{
    public class ByteToKiloByteConverter
    {
        private static readonly string[] Suffixes = { "bytes", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// The size in the largest unit that keeps it at 1 or more, e.g. 2147483648 with one
        /// decimal place gives "2.0 GB".
        /// </summary>
        public static string SizeSuffix(long value, int decimalPlaces)
        {
            int unit = 0;
            decimal size = value;
            while (Math.Abs(size) >= 1024 && unit < Suffixes.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return string.Format(CultureInfo.CurrentCulture, "{0:N" + decimalPlaces + "} {1}", size, Suffixes[unit]);
        }
    }
}
