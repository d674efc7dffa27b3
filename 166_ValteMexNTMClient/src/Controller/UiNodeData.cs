/*
 * Pairs a discovered node entry with a flag for whether that node is on the map. Both are plain
 * public auto-properties, and code-analysis rule CA1044 is suppressed on each of them.
 */
using System.Diagnostics.CodeAnalysis;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.Client.Controller
{
    public class UiNodeData
    {
        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", MessageId = "IsNodeOnMap", Justification="External invokation for internal data serialization is necessary, not just a code smell.")]
        public bool IsNodeOnMap { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", MessageId = "NodeEntry", Justification = "External invokation for internal data serialization is necessary, not just a code smell.")]
        public DiscoveredNodeEntry NodeEntry { get; set; }
    }
}
