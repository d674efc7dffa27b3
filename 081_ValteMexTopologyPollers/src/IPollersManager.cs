using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Orion.Common;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Topology.Pollers
{
    /// <summary>
    /// Defines interface for bulk operations with pollers.
    /// </summary>
    public interface IPollersManager
    {
        /// <summary>
        /// Performs the inventory.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="nodeSysObjectId">The node sys object id.</param>
        /// <returns></returns>
        InventoryPollersResult PerformInventory(int nodeId, string nodeSysObjectId);

        /// <summary>
        /// Assigns the pollers.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <param name="pollerTypes">The poller types.</param>
        void AssignPollers(int nodeId, List<string> pollerTypes);

        /// <summary>
        /// Unassigns the pollers.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        void UnassignPollers(int nodeId);
    }

    /// <summary>
    /// Maps names and ports reported by the Meraki API onto the topology interface model.
    /// </summary>
    public interface ITopologyInterfaceHelper
    {
        /// <summary>
        /// Finds the the of a Meraki interface by its display name.
        /// </summary>
        /// <param name="merakiInterfaceName">The display name of the interface.</param>
        /// <param name="merakiDeviceModel">The device model of the device the interface belongs to.</param>
        /// <param name="topologyInterfaces">The interfaces of the device the interface belongs to.</param>
        /// <returns>The index of the interface.</returns>
        int FindInterfaceIndexForMeraki(string merakiInterfaceName, string merakiDeviceModel, IEnumerable<Topology.Common.Models.TopologyInterface> topologyInterfaces);

        /// <summary>
        /// Finds the remote device port for a Meraki device.
        /// </summary>
        /// <param name="merakiRemotePort">The in the Meraki API used remote port name.</param>
        /// <param name="merakiRemoteDeviceModel">The model of the remote device.</param>
        /// <param name="merakiSourceDeviceModel">The model of the device which the remote port the Meraki API returned belongs to.</param>
        /// <returns>The remote device port which was found in its Meraki implementation.</returns>
        string FindRemoteDevicePortForMeraki(string merakiRemotePort, string merakiRemoteDeviceModel, string merakiSourceDeviceModel);
    }
}
