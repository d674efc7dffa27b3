/*
 * Holds topology calculation input in memory as a dictionary from a CLR type to a list of objects
 * of that type. The constructor starts with an empty dictionary. FillStore then asks the injected
 * factory for one data accessor per kind of discovery data and copies each result set under its
 * entry type. CalculationDataAccessor later reads, merges and removes these lists by typeof(T) and
 * casts the objects back, so a reader must ask for exactly the key types that FillStore uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.VIM.Common;

namespace ValteMex.NTM.Topology.Calculation.Data
{
    /// <summary>
    /// Calculation in memory storage.
    /// </summary>
    class CalculationInMemoryStorage: StoreBase
    {
        /// <summary>
        /// Ntm data accessors factory
        /// </summary>
        private readonly DataAccessorsFactoryBase _factory;

        /// <summary>
        /// Initializes a new instance of the CalculationStorage.
        /// </summary>
        public CalculationInMemoryStorage(DataAccessorsFactoryBase factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            _factory = factory;
            // The dictionary is created here rather than on demand, so readers that call
            // ContainsKey on Data never meet a null dictionary; it stays empty until FillStore
            // runs.
            this.Data = new Dictionary<Type, List<object>>();
        }
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public Dictionary<Type, List<object>> Data { get; private set; }

        //fills topology engine data store with runtime discovery results
        public void FillStore()
        {
            //discovery data
            var nodeType = typeof(DiscoveredNodeEntry);
            // Dictionary.Add throws ArgumentException when the key already exists. FillStore
            // therefore works only while none of these types has been added, for example right
            // after construction or after every collection has been cleared.
            Data.Add(nodeType, new List<Object>());
            Data[nodeType].AddRange(_factory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes());

            var interfaceType = typeof(StoredDiscoveredInterface);
            Data.Add(interfaceType, new List<Object>());
            Data[interfaceType].AddRange(_factory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>().GetAllInterfaces());

            var vlanType = typeof(Layer3Entry);
            Data.Add(vlanType, new List<Object>());
            // ARP-cache layer 3 entries are stored under Layer3Entry; the local name vlanType does
            // not change the key.
            Data[vlanType].AddRange(_factory.GetDataAccessor<IArpCacheDataAccessor>().GetAllNodeL3Entries());

            var l2Type = typeof(Layer2Entry);
            Data.Add(l2Type, new List<Object>());
            Data[l2Type].AddRange(_factory.GetDataAccessor<IBridgeDataAccessor>().GetAllNodeL2Connections());

            var cdpType = typeof(CdpEntry);
            Data.Add(cdpType, new List<Object>());
            Data[cdpType].AddRange(_factory.GetDataAccessor<ICdpDataAccessor>().GetAllNodeCdpEntries());

            var lldpType = typeof(LldpEntry);
            Data.Add(lldpType, new List<Object>());
            Data[lldpType].AddRange(_factory.GetDataAccessor<ILldpDataAccessor>().GetAllNodeLldpConnections());

            var ipType = typeof(NodeIPAddress);
            Data.Add(ipType, new List<Object>());
            Data[ipType].AddRange(_factory.GetDataAccessor<IIpAddressesDataAccessor>().FetchAll());

            var portToIfType = typeof(PortInterfaceMapEntry);
            Data.Add(portToIfType, new List<Object>());
            Data[portToIfType].AddRange(_factory.GetDataAccessor<IPortToInterfaceMapDataAccessor>().FetchAll());

            var routingDataType = typeof(RouterEntry);
            Data.Add(routingDataType, new List<Object>());
            // Routing data arrives as key/value pairs. Each pair becomes one RouterEntry built
            // from the key, with an empty subnet list, and its route rows are copied one by one
            // into RoutingData.
            foreach(var pair in _factory.GetDataAccessor<IRoutingDataAccessor>().GetAllRoutingData())
            {
                var routerEntry = new RouterEntry(pair.Key, new List<Subnet>(), new List<RouteTableData>());
                foreach(var data in pair.Value)
                {
                    routerEntry.RoutingData.Add(data);
                }
                Data[routingDataType].Add(routerEntry);
            } 

            var stpDataType = typeof(StpEntry);
            Data.Add(stpDataType, new List<Object>());
            Data[stpDataType].AddRange(_factory.GetDataAccessor<IStpDataAccessor>().GetAllStroredStpEntries());

            var macAddressType = typeof(NodeMACAddress);
            Data.Add(macAddressType, new List<object>());
            Data[macAddressType].AddRange(_factory.GetDataAccessor<IMacDataAccessor>().GetAllNodeMacAddresses());

            var pluginNodesType = typeof(NtmVimDiscoveryPluginNode);
            Data.Add(pluginNodesType, new List<object>());
            // Each fetched item is wrapped in a new NtmVimDiscoveryPluginNode, so readers must ask
            // for that type, not for the type the accessor returns.
            Data[pluginNodesType].AddRange(
                _factory.GetDataAccessor<IVimDataAccessor>()
                    .FetchAll()
                    .Select(n => new NtmVimDiscoveryPluginNode(n)));
        }
    }
}
