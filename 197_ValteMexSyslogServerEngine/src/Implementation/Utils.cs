/*
 * Small helpers: a test of whether a string ends with any of several suffixes, and a mapping from
 * a list-box index to a text encoding.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Text;

namespace ValteMex.SyslogServer.Engine.Implementation
{
    internal static class Utils
    {
        public static bool EndsWithOneOf(this string str, IList<string> substings)
        {
            var result = false;
            // All the work happens in the loop header. The iterator stores the EndsWith result,
            // and the condition stops at the first match. For example, "abc\r\n" with {"\n"} gives
            // true after one step, and an empty list returns false.
            for (var i = 0; !result && i < substings.Count; result = str.EndsWith(substings[i]), i++) ;
            return result;
        }

        public static Encoding GetEncoding(int listBoxIndex, int otherCodePage)
        {
            // Any index outside 0 to 7, such as -1 or 9, matches no case and keeps 65001.
            int dataEncodingCodePageId = 65001;
            switch (listBoxIndex)
            {
                case 0: // System Default
                    dataEncodingCodePageId = Encoding.Default.CodePage;
                    break;
                case 1: // Other (CodePageId)
                    dataEncodingCodePageId = otherCodePage;
                    break;
                case 2: // ASCII
                    dataEncodingCodePageId = Encoding.ASCII.CodePage;
                    break;
                case 3:	// UTF-8
                    dataEncodingCodePageId = Encoding.UTF8.CodePage;
                    break;
                case 4:	// Japan
                    dataEncodingCodePageId = 932;
                    break;
                case 5:	// JapanEUC
                    dataEncodingCodePageId = 51932;
                    break;
                case 6:	// Taiwan
                    dataEncodingCodePageId = 950;
                    break;
                case 7:	// PRC
                    dataEncodingCodePageId = 936;
                    break;
            }

            // Case 1 passes otherCodePage through unchecked, so an unknown code page surfaces as
            // an exception from Encoding.GetEncoding.
            return Encoding.GetEncoding(dataEncodingCodePageId);
        }
    }
}
