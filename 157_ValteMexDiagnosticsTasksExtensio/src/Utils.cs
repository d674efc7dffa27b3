/*
 * Quotes a CSV field only when it contains a comma, space, tab, line break or double quote, and
 * doubles any embedded quotes: say "hi" becomes "say ""hi""".
 */
using System.Text;

namespace ValteMex.Diagnostics.Tasks.Extension
{
    internal static class Utils
    {
        private static readonly char[] _charList = new [] { ',', ' ', '\t', '\r', '\n', '"' };

        /// <summary>
        /// A null source throws NullReferenceException at IndexOfAny.
        /// </summary>
        public static string EscapeCsvString(string source)
        {
            // Don't escape if there is nothing to do
            if (source.IndexOfAny(_charList) == -1) 
            {
                return source;
            }

            var sb = new StringBuilder();
            sb.Append('"');
            foreach (var c in source)
            {
                if (c == '"')
                    sb.Append('"');
                sb.Append(c);
            }
            sb.Append('"');
            return sb.ToString(); 
        }
    }
}
