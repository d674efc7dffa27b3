/*
 * Writes CSV fields, quoting a value only when it contains a comma, space, tab, line break or
 * double quote, and doubling any embedded double quote.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Microsoft.Extensions.Logging;
using ValteMex.Pluggability.IoC;

namespace ValteMex.Diags.Extensions.Common.Util
{
    public static class DiagnosticsHelper
    {
		#region "Private Data"

		private static readonly char[] _charList = { ',', ' ', '\t', '\r', '\n', '\"' };
		#endregion

		#region "Public Methods"

        /// <summary>
        /// Add to the CSV file if s is not empty. Don't escape single quotes
        /// </summary>
        /// <param name="csvFile"></param>
        /// <param name="s"></param>
        public static void AddCsvEntry(this StreamWriter csvFile, string s)
        {
            // Every entry is followed by a comma, so a written row ends with a trailing comma.
            csvFile.Write(EscapeCsvString(s) + ",");
        }
		public static string EscapeCsvString(string source)
		{
			// A value without these characters is returned unchanged, e.g. abc stays abc; a null
			// value throws here.
			if (source.IndexOfAny(_charList) == -1)
				return source;

			StringBuilder builder = new StringBuilder();
			builder.Append('\"');
			foreach (char c in source)
			{
				// Doubling the quote turns a"b into "a""b".
				if (c == '\"')
					builder.Append('\"');
				builder.Append(c);
			}
			builder.Append('\"');

			return builder.ToString();
		}

		#endregion
    }
}
