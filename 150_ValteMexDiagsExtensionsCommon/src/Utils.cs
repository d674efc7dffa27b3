/*
 * Escapes a CSV field by quoting it when it holds a comma, whitespace, line break or double quote,
 * and doubling each embedded double quote.
 */
using System.Text;

namespace ValteMex.Diags.Extensions.Common
{
	internal static class Utils
	{
		private static readonly char[] _charList = { ',', ' ', '\t', '\r', '\n', '\"' };

		public static string EscapeCsvString(string source)
		{
			if (source.IndexOfAny(_charList) == -1)
				return source;

			var builder = new StringBuilder();
			builder.Append('\"');
			foreach (var c in source)
			{
				if (c == '\"')
					builder.Append('\"');
				builder.Append(c);
			}
			builder.Append('\"');

			return builder.ToString();
		}
	}
}
