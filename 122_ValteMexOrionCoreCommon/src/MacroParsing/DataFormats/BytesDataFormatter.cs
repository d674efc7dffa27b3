/*
 * Turns numeric strings into scaled, suffixed text for macro output. ConvertToMB parses the value
 * with the invariant culture, picks a band by its absolute size, divides by a power of the given
 * base and appends a localized suffix resource. Evaluate calls it with base 1024, and
 * BandwidthDataFormatter calls the same static method with base 1000. Input that does not parse is
 * returned as it came in.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using ValteMex.Orion.Core.Common.Strings;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Common.MacroParsing.DataFormats
{
    [Export(typeof(IDataFormatter))]
    class BytesDataFormatter : IDataFormatter
    {
        public string ID => DataFormatConstants.Bytes;

        public string DisplayName => Resources.DataFormatter_Bytes;

        public string[] SupportedTypes => new[] { "Int" };

        /// <summary>
        /// preciseValue is only the divisor base; the band thresholds below are fixed decimal
        /// numbers whatever base is passed.
        /// </summary>
        public static string ConvertToMB(string value, int preciseValue)
        {
            double result;
            string formattedVal = value;

            // NumberStyles.Any with the invariant culture accepts signs, exponents and group
            // separators. If parsing fails, formattedVal keeps the original string, including
            // null.
            if (Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
            {
                // The band is chosen on the magnitude, so negative values scale like positive ones
                // while the sign stays in result.
                double absResult = Math.Abs(result);
                if (absResult >= 1000000000000000)
                {
                    formattedVal = String.Format("{0}{1}", (result / Math.Pow(preciseValue, 5)).ToString("##0.0"),
                        Resources.MACROPARSERCODE_IBO_8);
                }
                else if (absResult >= 1000000000000)
                {
                    formattedVal = String.Format("{0}{1}", (result / Math.Pow(preciseValue, 4)).ToString("##0.0"),
                        Resources.MACROPARSERCODE_IBO_7);
                }
                else if (absResult >= 1000000000)
                {
                    formattedVal = String.Format("{0}{1}", (result / Math.Pow(preciseValue, 3)).ToString("##0.0"),
                        Resources.MACROPARSERCODE_IBO_6);
                }
                else if (absResult >= 9000000)
                {
                    // This band drops decimals. With base 1024, 10,000,000 / 1024² ≈ 9.54 is shown
                    // as "10" plus IBO_5.
                    formattedVal = String.Format("{0}{1}", (result / Math.Pow(preciseValue, 2)).ToString("##0"),
                        Resources.MACROPARSERCODE_IBO_5);
                }
                else if (absResult >= 1000000)
                {
                    // From 1,000,000 up to 9,000,000, two decimals are kept. With base 1024,
                    // 2,000,000 / 1024² ≈ 1.907 becomes "1.91".
                    formattedVal = String.Format("{0}{1}", (result / Math.Pow(preciseValue, 2)).ToString("##0.00"),
                        Resources.MACROPARSERCODE_IBO_5);
                }
                else if (absResult >= 50000)
                {
                    formattedVal = String.Format("{0}{1}", (result / preciseValue).ToString("##0"),
                        Resources.MACROPARSERCODE_IBO_4);
                }
                else if (absResult >= 9600)
                {
                    // From 9600 up to 50,000, one decimal is kept. With base 1024, 10,000 / 1024 =
                    // 9.765625 becomes "9.8" plus IBO_4.
                    formattedVal = String.Format("{0}{1}", (result / preciseValue).ToString("##0.0"),
                        Resources.MACROPARSERCODE_IBO_4);
                }
                else
                {
                    // Below 9600 the number is only rounded to an integer with no suffix; for
                    // example, 512.6 becomes "513".
                    formattedVal = result.ToString("##0");
                }
            }

            return formattedVal;
        }

        public string Evaluate(string dataType, string value)
        {
            return ConvertToMB(value, 1024);
        }
    }
}
