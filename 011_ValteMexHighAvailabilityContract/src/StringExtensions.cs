/*
 * Formats like string.Format, but prints null arguments as the word null and DateTime arguments
 * with the fixed pattern dd-MM-yyyy HH:mm:ss.fff; other arguments pass through unchanged, and
 * literal braces in the format must be doubled, as callers do.
 */
using System;
using System.Linq;

namespace ValteMex.HighAvailability.Contract
{
    public static class StringExtensions
    {
        public static string SafeFormat(this string str, params Object[] paramList)
        {
            return string.Format(str, paramList
                .Select(o =>
                {
                    if (o == null)
                    {
                        return "null";
                    }
                    if (o is DateTime)
                    {
                        return ((DateTime) o).ToString("dd-MM-yyyy HH:mm:ss.fff");
                    }
                    return o;
                }).ToArray());
        }
    }
}
