/*
 * Holds business-layer service identifiers; GetLogicalInstanceId prefixes an engine id, so 3
 * becomes "engine:3", and DefaultEngineId is 0.
 */
namespace ValteMex.Orion.Core.Common.Proxy.BusinessLayer
{
    public static class CoreBusinessLayerConfiguration
    {
        public const string ServiceId = "Core.BusinessLayer";
        public const string PropertyIsStreamed = "isStreamed";
        public const string InstanceIdPrefix = "engine:";

        internal const int DefaultEngineId = 0;

        public static string GetLogicalInstanceId(int engineId)
        {
            return $"{InstanceIdPrefix}{engineId}";
        }
    }
}
