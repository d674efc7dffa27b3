/*
 * The static constructor builds, once, parallel arrays of resource keys named Syslog_Facility_
 * followed by digits, together with their values. Both arrays are sorted by value, so Names[i]
 * pairs with Values[i].
 */
namespace ValteMex.Orion.LogMgmt.Common.Utility
{
	using System.Text.RegularExpressions;
    using System.Linq;
    using ValteMex.Orion.LogMgmt.Common.Extensions;

    /// <summary>
    /// Contains syslog facilities names and values from a resources file in predefined order
    /// </summary>
    public static class SyslogFacilityHelper
    {
	    private static readonly Regex SyslogFacilityRegex = new Regex("^Syslog_Facility_([0-9]+)$", RegexOptions.Compiled);

        static SyslogFacilityHelper()
        {
            // OrderBy is deferred, so each ToArray call below enumerates all again and the
            // extraction and sort run twice.
            var all = ResourcesHelper.ExtractKeyValuePairs(SyslogFacilityRegex).OrderBy(p => p.Value);
            Names = all.Select(p => p.Key).ToArray();
            Values = all.Select(p => p.Value).ToArray();
        }

        public static string[] Names { get; }

        public static int[] Values { get; }
    }
}
