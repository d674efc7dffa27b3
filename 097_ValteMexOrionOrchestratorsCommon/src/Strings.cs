/*
 * Holds shared string constants: a service namespace, a poller plugin name, a summary view key and
 * a data format name.
 */
namespace ValteMex.Orion.Orchestrators.Common
{
    public static class Strings
    {
        public const string ServiceNamespace = "http://schemas.valtemex.example/2020/Orion/Orchestrators";
        public const string PollerPluginName = "ValteMex.Orion.Orchestrators.Pollers";
        
        public const string SdWanOrchestratorSummaryViewKey = "SdWan Orchestrator Summary";

        public const string OrchestratorTypeDataFormat = "OrchestratorType";
    }
}
