/*
 * Shared base for port-map pollers that return a NodePortsMapResult. It requires a poller type and
 * validates poll and inventory settings as VlanIDs settings before handing control to the
 * subclass's parameterless DoPoll or DoInventory. It also caps SNMP replies per request from
 * configuration. GetPortMappings turns a two-column SNMP table of interface and port numbers into
 * map items for one VLAN.
 */
using System;
using System.Collections.Generic;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
    public abstract class PortsPollerBase : TopologyPollerBase, IInventory
    {
        protected PortsPollerBase(string pollerType)
        {
            if (string.IsNullOrEmpty(pollerType))
            {
                throw new ArgumentNullException("pollerType");
            }
            this.pollerType = pollerType;
        }

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription
                           {
                               PollerType = pollerType,
                               ResultType = typeof (NodePortsMapResult).Name,
                           };
            }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodePortsMapResult();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            PollerSettings = SettingsHelper.ValidatePollerSettings<VlanIDsPollerSettings>(pollerSettings);
            // Every poll sets Globals.MaxReplies to this value before the subclass's DoPoll runs.
            Globals.MaxReplies = SnmpTopologyPortsMaxReplies;
            return DoPoll();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = SettingsHelper.ValidateInventorySettings<VlanIDsInventorySettings>(inventorySettings);
            return DoInventory();
        }

        protected abstract NodePortsMapResult DoPoll();
        protected abstract InventoryPollerResult DoInventory();

        protected VlanIDsPollerSettings PollerSettings { get; set; }
        protected VlanIDsInventorySettings InventorySettings { get; set; }

        private string pollerType;

        /// <summary>
        /// Read once, when the type is first used, from the calling assembly's configuration, with
        /// 5 as the default.
        /// </summary>
        private static readonly int SnmpTopologyPortsMaxReplies = ConfigurationHelper.GetCallingAssemblyConfiguration().GetInt("SnmpTopologyPortsMaxReplies", 5);

        protected void GetPortMappings(ref List<PortInterfaceMapItem> mappings, int? vlanID, string ifIndexOID, string portOID)
        {
            COID[][] portNames = null;
            string strIfIndexOID = SnmpHelper.CorrectMissingDotInOID(ifIndexOID), strPortOID = SnmpHelper.CorrectMissingDotInOID(portOID);
            portNames = GetTable(new string[] { strIfIndexOID, strPortOID });

            // no responses?
            if ((portNames == null) || (portNames.Length == 0))
                return;

            // process received data to mappings
            for (int i = 0; i < portNames[0].Length; i++)
            {
                // Column 0 is the row index, column 1 the interface from ifIndexOID and column 2
                // the port from portOID. A missing cell becomes 0, and every row is tagged with
                // the given vlanID, which may be null. Items are appended, so earlier contents of
                // mappings are kept.
                mappings.Add(new PortInterfaceMapItem()
                {
                    IfIndex = (portNames[1][i] != null ? Convert.ToInt32(portNames[1][i].NumberValue) : 0),
                    PortID = (portNames[2][i] != null ? Convert.ToInt32(portNames[2][i].NumberValue) : 0),
                    VlanID = vlanID
                });
            }
        }
    }
}
