/*
 * Converts orchestrator log-entry data into an INodeMappingInfo built from its raw source IPs,
 * source-type name and node caption.
 */
using ValteMex.Orion.LogMgmt.Contract.Models;

namespace ValteMex.Orion.LogMgmt.Contract.Extensions
{
    public static class LogEntryOrchestratorDataExtensions
    {
        public static INodeMappingInfo ToNodeMappingInfo(this ILogEntryOrchestratorData logEntryOrchestratorData)
        {
            // Null input yields null rather than throwing, so callers must check the result.
            if (logEntryOrchestratorData == null)
            {
                return null;
            }

            // SourceType.ToString() passes the enum name, e.g. LogSourceType.Syslog becomes
            // "Syslog".
            return new NodeMappingInfo(
                logEntryOrchestratorData.RawSourceIpAddresses,
                logEntryOrchestratorData.SourceType.ToString(),
                logEntryOrchestratorData.NodeCaption);
        }
    }
}
