/*
 * Holds build constants: an application display name, a build timestamp parsed with RoundtripKind
 * so the trailing Z gives DateTimeKind.Utc, and the version read from the executing assembly's
 * metadata.
 */
using System.Globalization;
using System.Reflection;

namespace ValteMex.Netflow.Common
{
    internal class BuildInfo
    {
        public static readonly string ApplicationName = "Orion NetFlow Traffic Analyzer";

        public static readonly System.DateTime BuildTime = System.DateTime.Parse("2023-05-16T00:42:00.0000000Z", null, DateTimeStyles.RoundtripKind);

        public static readonly System.Version Version = Assembly.GetExecutingAssembly().GetName().Version;
    }
}
