/*
 * Constants for the topology service: its contract namespace, a poller prefix, polling and
 * throttling setting names, and an inventory flag template.
 */
namespace ValteMex.Topology.Common
{
    public static class Strings
    {
        public const string ServiceNamespace = @"http://schemas.netmonitor.example/2008/Topology";
        public const string PollerPreffix = @"N.Topology";
        public const string GlobalPollingSettingName = @"SWNetPerfMon-Settings-Default Node Topology Poll Interval";
        public const string NodePollingSettingName = @"Core.TopologyPollInterval";
        public const string GlobalThrottlingSettingName = @"SWNetPerfMon-Settings-Default Topology Throttling";
        public const string NodeThrottlingSettingName = @"Core.TopologyThrottling";
        /// <summary>
        /// A format string with one placeholder, so formatting it with L2 gives TopologyL2.
        /// </summary>
        public const string BackgroundInventoryFlagTemplate = @"Topology{0}";
    }
}
