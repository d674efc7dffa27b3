/*
 * Ties one interface, by node id and index, to its raw and enum port type.
 */
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
    public interface IDiscoveredInterfacePortType
    {
        int DiscoveredNodeId { get; }
        int InterfaceIndex { get; }
        int PortTypeOriginal { get; }
        VlanPortType PortType { get; }
    }
}
