/*
 * Builds an address table for each discovered node from its recorded IP addresses. It keeps only
 * pairs where both the address and its subnet mask pass CalculationHelper.IsIpValid. Nodes without
 * an IP are skipped, and the rest, each keyed by its IP string, are stored together.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Topology.Calculation;
using ValteMex.NTM.Topology.Calculation.Data;
using ValteMex.NTM.Topology.Calculation.Data.DataLoaders;
using ValteMex.NTM.Topology.Calculation.Models;

namespace ValteMex.NTM.Topology.Calculation.Data.DataLoaders
{
    class IpAddressesDataLoader : IDataLoader
    {
        public void LoadData(ICalculationDataAccessor calculationStoreAccessor, ICollectionsStore collectionsStore)
        {
            var nodes = calculationStoreAccessor.GetDataCollection<DiscoveredNodeEntry>();
            var nodeIPAddresses = calculationStoreAccessor.GetDataCollection<NodeIPAddress>();

            List<AddressTableInfo> allEntries = new List<AddressTableInfo>();
            foreach (DiscoveredNodeEntry node in nodes)
            {
                if (node.IPAddress == null) continue;

                AddressTableInfo nodeEntries =
                    new AddressTableInfo { IpAddress = node.IPAddress.ToString(), Entries = new List<AddressTableInfoEntry>() };

                var IPAddresses = nodeIPAddresses.Where(i => i.NodeId == node.NodeID).ToList();
                foreach (NodeIPAddress address in IPAddresses)
                {
                    // An address is dropped if either the address or the mask fails validation. So
                    // a node can end up with an empty table even though it has address rows.
                    if (CalculationHelper.IsIpValid(address.IPAddress) && CalculationHelper.IsIpValid(address.SubnetMask))
                    {

                        // A missing interface index is stored as 0. For example, an address row
                        // with InterfaceIndex null becomes an entry with IfIndex 0.
                        nodeEntries.Entries.Add(new AddressTableInfoEntry
                        {
                            IfIndex = address.InterfaceIndex ?? 0,
                            IpAddress = address.IPAddress,
                            Mask = address.SubnetMask
                        });
                    }
                }
                allEntries.Add(nodeEntries);
            }
            collectionsStore.InsertDataIntoStore(allEntries);
        }

        public string LoaderName => KnownDataLoaders.IpAddressesDataLoader;
    }
}
