namespace ValteMex.Orion.Topology.Common.Interfaces
{
    /// <summary>
    /// An interface of a node as the topology calculation sees it.
    /// </summary>
    public interface INodeTopologyInterface
    {
        int InterfaceID { get; set; }

        int NodeID { get; set; }

        int InterfaceIndex { get; set; }
    }
}
