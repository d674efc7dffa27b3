/*
 * Appends a delimiter only when the StringBuilder already has text, so loop-built lists get
 * separators between items; null builders are ignored.
 */
using System.Linq;
using System.Text;
using System.Diagnostics;

namespace ValteMex.Orion.Collector.Plugins
{
    public static class Extensions
    {
        [DebuggerStepThrough]
        public static void AppendIfNotEmpty(this StringBuilder sb, string delimiter)
        {
            if (null == sb)
                return;

            if (sb.Length > 0)
                sb.Append(delimiter);
        }
    }
}
