/*
 * Holds the fixed text for each log source type; some values differ from their field names, such
 * as LogFiles being "FlatFiles".
 */
namespace ValteMex.Orion.LogMgmt.Common
{
    public static class WellKnownLogSourceTypes
    {
        public static readonly string Default = "Default";

        public static readonly string WindowsEvent = "WindowsEvents";

        public static readonly string Syslog = "Syslog";

        public static readonly string Trap = "Traps";

        public static readonly string LogFiles = "FlatFiles";
    }
}
