/*
 * Persists the core discovery plugin's stored result through data accessors taken from one
 * factory. StoreCoreResult writes nodes, volumes and pollers, and adds a generic IP-address poller
 * for each node that lacks an identical one. It then derives node roles from pollers, machine
 * type, device type and node subtype, and writes MAC addresses last. Only the MAC step is guarded:
 * its failure is logged, while an exception from an earlier step reaches the caller and stops the
 * remaining steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Text;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.NTM.Discovery.PluginAdapters;
using ValteMex.NTM.Discovery.Interfaces;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models.Discovery;
using CG = ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models.Topology;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Logging;
using ValteMex.NTM.Data.DAL.Topology.Contracts;
using ValteMex.NTM.Data.DAL.Topology;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.DAL.Contracts;

namespace ValteMex.NTM.Discovery.PluginStoreImplementations
{
    /// <summary>
    /// Store for core discovery plugin results 
    /// </summary>
   internal class CoreDiscoveryPluginStore : CoreDiscoveryPlugin.IStoreDiscoveryResult
   {
       /// <summary>
       /// This is the source of every data accessor the store uses, and GetFactory exposes the same
       /// instance.
       /// </summary>
       private readonly DataAccessorsFactoryBase factory;

       public CoreDiscoveryPluginStore(DataAccessorsFactoryBase factory)
       {
           this.factory = factory;
       }

       public DataAccessorsFactoryBase GetFactory()
       {
           return factory;
       }

       public void StoreCoreResult(CoreDiscoveryPlugin.StoredDiscoveryResult result)
       {
           //// Storing Discovered nodes
           factory.GetDataAccessor<IDiscoveredNodesDataAccessor>()
               .StoreDiscoveredNodes(result.DiscoveredNodes.Select(n => new DiscoveredNodeEntry(n)).ToList());

           //// Storing Discovered volumes
           factory.GetDataAccessor<IDiscoveredVolumesDataAccessor>()
               .StoreDiscoveredVolumes(result.DiscoveredVolumes.Select(v => new StoredDiscoveredVolume
               {
                   DiscoveredNodeId = v.DiscoveredNodeID,
                   VolumeDescription = v.VolumeDescription,
                   VolumeIndex = v.VolumeIndex,
                   VolumeType = v.VolumeType
               }).ToList());

           //// Storing Pollers
           IDiscoveredPollersDataAccessor discoveredPollersDataAccessor = factory
               .GetDataAccessor<IDiscoveredPollersDataAccessor>();

           // Pollers from the result and the generated IP-address pollers are stored together in
           // one call.
           List<DiscoveredPoller> pollersToStore = result.DiscoveredPollers;
           // A generated poller is added only when no poller already has the same NetObjectID and
           // PollerType. For example, an SNMP node that already has N.IPAddress.SNMP.Generic gets
           // no second copy.
           pollersToStore.AddRange(GetIPAddressPollers(result.DiscoveredNodes).Where(poller =>
               !pollersToStore.Any(found => found.NetObjectID == poller.NetObjectID && found.PollerType == poller.PollerType)));

           // A missing poller id is stored as -1, and a missing profile id is stored as 0.
           discoveredPollersDataAccessor.StoreDiscoveredPollers(
               pollersToStore.Select(p => new StoredDiscoveredPoller
               {
                   Id = p.ID ?? -1,
                   NetObjectId = p.NetObjectID,
                   NetObjectType = p.NetObjectType,
                   PollerType = p.PollerType,
                   ProfileId = p.ProfileID ?? 0
               }).ToList());

           // Roles are derived from result.DiscoveredPollers and the discovered nodes.
           this.StoreRoles(result);
           IMacDataAccessor da = factory.GetDataAccessor<global::ValteMex.NTM.Data.DAL.Topology.Contracts.IMacDataAccessor>();
           // MAC addresses are stamped with the local time of storage. Any exception here is
           // logged and not rethrown, so the method returns normally.
           try
           {
               //// storing MAC addresses
               da.StoreMACAddresses(result.DiscoveredMACAddresses.Select(m => new NodeMACAddress(m.DiscoveredNodeID, m.MACAddress, DateTime.Now)).ToList());
           }
           catch(Exception ex)
           {
               log.Error("MAC addresses cannot be stored", ex);
           }

       }

       /// <summary>
       /// Adds roles node by node through INodeRolesDataAccessor. A role can be requested more than
       /// once for the same node, once for each matching poller.
       /// </summary>
       private void StoreRoles(CoreDiscoveryPlugin.StoredDiscoveryResult result)
       {
           INodeRolesDataAccessor da = factory.GetDataAccessor<INodeRolesDataAccessor>();
           foreach (DiscoveredNode dn in result.DiscoveredNodes)
           {
               // sysServices oid
               StringBuilder binServices = new StringBuilder();
               // SysServices is written in binary and left-padded with zeros to seven digits, so
               // index 5 is the 2s bit. For example, SysServices 6 gives 110, which pads to
               // 0000110, and index 5 is 1.
               binServices.Append(Convert.ToString(dn.SysServices, 2));
               while (binServices.Length < 7)
               {
                   binServices.Insert(0, "0");
               }

               // particular roles
               foreach (var dp in result.DiscoveredPollers)
               {
                   // Only node-level pollers of this node count. Each role check below is
                   // independent, so one poller can add several roles.
                   if (dp.NetObjectType == "N" && dp.NetObjectID == dn.NodeID)
                   {
                       // router
                       if (dp.PollerType == NtmIpCidrRoutePoller.PollerType
                           || dp.PollerType == NtmIpRouteTablePoller.PollerType
                           || dp.PollerType == NtmIpForwardTablePoller.PollerType)
                       {
                           da.AddNodeRole(dn.NodeID, CG.NodeRole.Router, false, true);
                       }
                       // wireless - AP
                       if (dp.PollerType.Contains("WirelessAP"))
                       {
                           da.AddNodeRole(dn.NodeID, CG.NodeRole.WirelessAP, false, true);
                       }
                       // wireless - controller
                       if (dp.PollerType.Contains("WirelessController"))
                       {
                           da.AddNodeRole(dn.NodeID, CG.NodeRole.WirelessController, false, true);
                       }
                       // POE
                       if (dp.PollerType.Contains("EnergyWise"))
                       {
                           da.AddNodeRole(dn.NodeID, CG.NodeRole.EnergyWiseDevice, false, true);
                       }
                       // switch
                       if (dp.PollerType == "N.Topology_Layer2.SNMP.Dot1qTpFdb"
                           || dp.PollerType == "N.Topology_Layer2.SNMP.Dot1dTpFdb"
                           || dp.PollerType == "N.Topology_Layer2.SNMP.Dot1qTpFdbNoVLANs"
                           || "N.Topology_Layer2.SNMP.Dot1dTpFdbNoVLANs" == dp.PollerType
                           || dn.MachineType.Contains("Switch")
                           || dn.MachineType.Contains("switch"))
                       {
                           // A switch-like node gets Switch only when the 2s bit is set and the
                           // UseSysServices app setting parses as true; otherwise it gets
                           // InterfaceMIB. The setting is read only when the bit is set, because
                           // && short-circuits. Since these tests sit inside the poller loop, a
                           // node whose machine type contains Switch still needs at least one
                           // node-level poller to get a role.
                           da.AddNodeRole(dn.NodeID,
                               binServices[5] == '1' 
                                && Boolean.Parse(ConfigurationManager.AppSettings.Get("UseSysServices")) ? 
                                    CG.NodeRole.Switch : CG.NodeRole.InterfaceMIB, false, true);
                       }
                   }
               }

               // windows
               string os_version;
               // Windows server versions are recognized by a substring in the device type derived
               // from the sysObjectID and the description.
               String device = NTMNodeDetailHelper.GetDeviceType(dn.SysObjectId, dn.SysDescription, out os_version);
               if (device.Contains("Windows 2000")
                   || device.Contains("Windows 2003")
                   || device.Contains("Windows 2008")
                   || device.Contains("Windows 2012"))
               {
                   da.AddNodeRole(dn.NodeID, CG.NodeRole.Server, false, true);
               }

               // compute layer
               switch (dn.SubType)
               {
                   // Each SNMP, WMI or ICMP node also gets a matching role. Other subtypes get no
                   // role here.
                   case DiscoveredNodeSubType.SNMP:
                       da.AddNodeRole(dn.NodeID, CG.NodeRole.SNMPNode, false, true);
                       break;

                   case DiscoveredNodeSubType.WMI:
                       da.AddNodeRole(dn.NodeID, CG.NodeRole.WMINode, false, true);
                       break;

                   case DiscoveredNodeSubType.ICMP:
                       da.AddNodeRole(dn.NodeID, CG.NodeRole.ICMPNode, false, true);
                       break;
               }
           }
       }

       /// <summary>
       /// Builds one generic IP-address poller per node, chosen by subtype. Nodes of any other
       /// subtype are logged as a warning and get no poller.
       /// </summary>
       private IEnumerable<DiscoveredPoller> GetIPAddressPollers(IEnumerable<DiscoveredNode> discoveredNodes)
       {
           var pollers = new List<DiscoveredPoller>();
           foreach (var discoveredNode in discoveredNodes)
           {
               switch (discoveredNode.SubType)
               {
                   case DiscoveredNodeSubType.SNMP:
                       pollers.Add(new DiscoveredPoller()
                       {
                           NetObjectID = discoveredNode.NodeID,
                           NetObjectType = "N",
                           PollerType = "N.IPAddress.SNMP.Generic"
                       });
                       break;
                   case DiscoveredNodeSubType.WMI:
                       pollers.Add(new DiscoveredPoller()
                       {
                           NetObjectID = discoveredNode.NodeID,
                           NetObjectType = "N",
                           PollerType = "N.IPAddress.WMI.Generic"
                       });
                       break;
                   case DiscoveredNodeSubType.ICMP:
                       pollers.Add(new DiscoveredPoller()
                       {
                           NetObjectID = discoveredNode.NodeID,
                           NetObjectType = "N",
                           PollerType = "N.IPAddress.ICMP.Generic"
                       });
                       break;
                   default:
                       log.Warn($"Net object subtype is {discoveredNode.SubType}");
                       break;
               }
           }

           return pollers;
       }

       /// <summary>
       /// This field is shared by all instances. As a static field with an initializer, it is set
       /// before any instance method uses it, even though it is declared last.
       /// </summary>
       private static readonly Log log = new Log();
   }
}
