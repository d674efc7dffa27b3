using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ValteMex.Netflow.Utils
{
	public static class StringHelper
	{
		private static int maxLengthOfWholeString = 100;
		private static string ending = "...";

		/// <summary>
		/// Escapes given data for MS SQL 
		/// </summary>
		/// <param name="data">Data to escape</param>
		/// <returns>Escaped data</returns>
		/// https://msdn.microsoft.com/en-us/library/ms179859.aspx
		public static string EscapeSqlString(string data, bool escapePercentWildCard)
		{   
			// "[" is escaped first so the brackets added for later characters are not escaped
			// again.
			List<string> escaped = new List<string>
			{
				"[", "_"
			};

			if (escapePercentWildCard)
				escaped.Add("%");
			
			foreach (string esc in escaped)
			{
				// do not escape escaped stuff, for example [%] is valid
				string match = string.Format(
					"(?<!{0}){1}(?<!{2})",
					Regex.Escape("["),
					Regex.Escape(esc),
					Regex.Escape("]"));

				string repl = string.Format("[{0}]", esc);
				data = Regex.Replace(data, match, repl);
			}

			return data;
		}

		/// <summary>
		/// Escapes given data for a quoted FastBit string literal: backslash and quote are escaped
		/// with a backslash, and so is the LIKE wildcard "%" when asked.
		/// </summary>
		public static string EscapeFastBitString(string data, bool escapePercentWildCard)
		{
			data = data.Replace("\\", "\\\\").Replace("'", "\\'");
			return escapePercentWildCard ? data.Replace("%", "\\%") : data;
		}

		/// <summary>
		/// This method will shorten the provided string in case it is longer then configured maximum length.
		/// The ending param provides the end of input string.
		/// </summary>
		/// <param name="longStringToTruncate">Long string.</param>
		/// <returns>(1) Empty or null string if empty or null on input; (2) Truncated string and ending if input string needs to be truncated; (3) Input string if input string does not need to be truncated;</returns>
		public static string TruncateLongText(string longStringToTruncate)
		{
			if (string.IsNullOrEmpty(longStringToTruncate))
				return longStringToTruncate;
			
			// With 100 total and "..." the text keeps 97 characters, so the result is at most 100
			// long.
			int maximumLength = maxLengthOfWholeString - ending.Length;

			// A string of exactly 97 characters still gets the ending appended.
			if (longStringToTruncate.Length < maximumLength)
				return longStringToTruncate;
			
			return longStringToTruncate.Substring(0, System.Math.Min(longStringToTruncate.Length, maximumLength)) + ending;
		}
	}
}
