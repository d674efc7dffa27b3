/*
 * Two plugin identifier strings, held as static read-only fields rather than constants.
 */
namespace ValteMex.JobEngine
{
    public static class PluginsIds
    {
        public static readonly string JobEngine = "JobEngine";
        public static readonly string RemoteCollector = "RemoteCollector";
    }
}
