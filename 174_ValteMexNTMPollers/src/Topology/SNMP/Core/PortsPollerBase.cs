using System;
using System.Collections.Generic;
using ValteMex.Net.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.Settings;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Core.Pollers.Topology.SNMP
{
    /// <summary>
    /// Base of the port map pollers (bridge port to interface index).
    /// </summary>
    public abstract class PortsPollerBase : TopologyPollerBase
    {
        private readonly string pollerType;

        protected PortsPollerBase(string pollerType)
        {
            if (string.IsNullOrEmpty(pollerType))
                throw new ArgumentNullException("pollerType");
            this.pollerType = pollerType;
        }

        public override PollerDescription Description
        {
            get { return new PollerDescription { PollerType = pollerType, ResultType = typeof(NodePortsMapResult).Name }; }
        }

        protected VlanIDsPollerSettings PollerSettings { get; set; }
        protected VlanIDsInventorySettings InventorySettings { get; set; }

        protected abstract NodePortsMapResult DoPoll();
        protected abstract InventoryPollerResult DoInventory();

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodePortsMapResult();
        }

        /// <summary>
        /// Without poller settings the map is read without VLAN context.
        /// </summary>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            PollerSettings = pollerSettings == null ? new VlanIDsPollerSettings() : pollerSettings.ValidatePollerSettings<VlanIDsPollerSettings>();
            return DoPoll();
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = inventorySettings.ValidateInventorySettings<VlanIDsInventorySettings>();
            return DoInventory();
        }

        /// <summary>
        /// Appends one item per row of the ifIndex / port columns.
        /// </summary>
        protected void GetPortMappings(ref List<PortInterfaceMapItem> mappings, int? vlanID, string ifIndexOID, string portOID)
        {
            COID[][] table = GetTable(SnmpHelper.CorrectMissingDotInOID(ifIndexOID), SnmpHelper.CorrectMissingDotInOID(portOID));
            for (int i = 0; i < table[0].Length; i++)
            {
                mappings.Add(new PortInterfaceMapItem
                {
                    IfIndex = table[1][i] != null ? Convert.ToInt32(table[1][i].NumberValue) : 0,
                    PortID = table[2][i] != null ? Convert.ToInt32(table[2][i].NumberValue) : 0,
                    VlanID = vlanID
                });
            }
        }
    }

    /// <summary>
    /// The bridge port to interface table (dot1dBasePortTable) read once without VLAN context.
    /// </summary>
    public class PortsDot1dBaseNoVLANs : PortsPollerBase
    {
        public const string PollerType = "N.Topology_PortsMap.SNMP.Dot1dBaseNoVLANs";

        public PortsDot1dBaseNoVLANs() : base(PollerType)
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            var result = new NodePortsMapResult { Outcome = ResultState.Fail };
            var mappings = new List<PortInterfaceMapItem>();
            GetPortMappings(ref mappings, null, "1.3.6.1.2.1.17.1.4.1.2", "1.3.6.1.2.1.17.1.4.1.1");
            result.Map = mappings.ToArray();
            if (result.Map.Length != 0)
                result.Outcome = ResultState.Success;
            else
                result.Error = new ResultError(4000u, "No PortID to IfIndex mappings were collected from device");
            return result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            return DetectOidsSupport("1.3.6.1.2.1.17.1.4.1.2");
        }
    }
}
