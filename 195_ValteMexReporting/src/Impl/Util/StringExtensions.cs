using System;

namespace ValteMex.Reporting.Impl.Util
{
    public static class StringExtensions
    {
        /// <summary>
        /// Shorthand for <see cref="String.Format(string, object[])"/> on the format string.
        /// </summary>
        public static string Fmt(this string format, params object[] args)
        {
            return String.Format(format, args);
        }
    }
}
