using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.Settings;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Core.Pollers.Topology.SNMP
{
    /// <summary>
    /// Base of the VLAN pollers: the subclass reads the VLANs, the base keeps the valid ones.
    /// </summary>
    public abstract class VlansPollerBase : TopologyPollerBase
    {
        private readonly string pollerType;

        protected VlansPollerBase(string pollerType)
        {
            if (string.IsNullOrEmpty(pollerType))
                throw new ArgumentNullException("pollerType");
            this.pollerType = pollerType;
        }

        /// <summary>
        /// Columns that answer on a device that supports the poller.
        /// </summary>
        protected abstract string[] VlanInventoryOIDs { get; }

        protected abstract void DoPollInternal(List<VlanItem> resultList);

        protected VlanPollerSettings PollerSettings { get; private set; }

        protected SnmpInventorySettings InventorySettings { get; set; }

        public override PollerDescription Description
        {
            get { return new PollerDescription { PollerType = pollerType, ResultType = typeof(NodeVlansResult).Name }; }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeVlansResult();
        }

        /// <summary>
        /// Without poller settings all VLANs are collected; an empty list fails with error 4000.
        /// </summary>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            PollerSettings = pollerSettings == null ? new VlanPollerSettings() : pollerSettings.ValidatePollerSettings<VlanPollerSettings>();

            var vlans = new List<VlanItem>();
            DoPollInternal(vlans);

            var result = new NodeVlansResult { Outcome = ResultState.Fail };
            result.Vlans = vlans.Where(v => IsValidVlanID(v.VlanID)).Take(PollerSettings.CollectAll ? vlans.Count : 1).ToArray();
            if (result.Vlans.Length != 0)
                result.Outcome = ResultState.Success;
            else
                result.Error = new ResultError(4000u, "No VLAN IDs were collected from device");
            return result;
        }

        protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
        {
            InventorySettings = inventorySettings.ValidateInventorySettings<SnmpInventorySettings>();
            return DetectOidsSupport(VlanInventoryOIDs);
        }

        /// <summary>
        /// Positive IDs except the reserved 1002 to 1005.
        /// </summary>
        public virtual bool IsValidVlanID(int vlanID)
        {
            return vlanID > 0 && (vlanID < 1002 || vlanID > 1005);
        }
    }
}
