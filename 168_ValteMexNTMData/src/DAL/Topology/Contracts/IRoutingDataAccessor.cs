/*
 * Declares storage for routing table data grouped per device, where the bulk reads return a
 * dictionary from integer device ID to that device's route list.
 */
using System.Collections.Generic;

namespace ValteMex.NTM.Data.DAL.Topology.Contracts
{
    using ValteMex.NTM.Data.Models;

    public interface IRoutingDataAccessor
    {
        /// <summary>
        /// Stores one device's routes in a single call, keyed by the given ID.
        /// </summary>
        void StoreRoutingData(int routerId, List<RouteTableData> routingData);

        List<RouteTableData>GetRoutingDataByDeviceId(int deviceId);

        Dictionary<int, List<RouteTableData>> GetAllRoutingData();

        Dictionary<int, List<RouteTableData>> FetchAllByNodeIds(int[] ids);

        void RemoveRoutingDataForDevice(int deviceId);

        void RemoveAllRoutingData();
    }
}
