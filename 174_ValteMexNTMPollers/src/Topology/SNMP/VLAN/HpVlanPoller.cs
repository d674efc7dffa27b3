/*
 * Lists VLANs on HP switches. An inventory poll walks only the network name column and returns id
 * and name pairs. A full poll reads three columns as a table and derives id, status, name and tag
 * from each row. VlanInventoryOIDs gives the base class the name and index column roots.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

using COID = ValteMex.Net.SNMP.COID;

namespace ValteMex.NTM.Pollers.Topology.SNMP.VLAN
{
    public class HpVlanPoller : VlansPollerBase
	{
        public const string PollerType = "N.Topology_Vlans.SNMP.HpVlan";
        public HpVlanPoller()
            : base("N.Topology_Vlans.SNMP.HpVlan")
        {
        }

		protected override string[] VlanInventoryOIDs
		{
			get
			{
				return new[]
				       	{
				       		"1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.2", // hpVLanConfigNetworkName
				       		"1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.6" // HP-VLAN-MIB::hpVLanConfigVLANIndex

				       	};
			}
		}

        protected override void DoPollInternal(List<VlanItem> resultList)
        {
            // The inventory path returns early with only id and name filled in.
            if (PollerSettings.InventoryPoll)
            {
                // Vlan name
                var names = GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.2")); // hpVLanConfigNetworkName
                resultList.AddRange(names.Select(p => new VlanItem
                {
                    VlanID = p.GetIndexFromOid(),
                    VlanName = p.Value,
                }));
                return;
            }

           string[] _oidNames =
            {
                "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.2", //hpVLanConfigNetworkName
           		"1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.5", // HP-SWITCH-MIB::hpVLanConfigVLANStatus
                "1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.4.1.6" // HP-VLAN-MIB::hpVLanConfigVLANIndex
            };

            var _coidArray = GetTable(_oidNames);

            // Length 4 means a leading array plus the three requested columns. Any other result
            // adds nothing.
            if (_coidArray != null && _coidArray.Length == 4)
            {
                for (int _i = 0; _i < _coidArray[0].Length; _i++)
                {
                    resultList.Add(new VlanItem
                    {
                        VlanID = (_coidArray[1][_i] ?? _coidArray[2][_i] ?? _coidArray[3][_i]).GetIndexFromOid(),
                        VlanStatus = _coidArray[3][_i] != null ? (VlanStatus)System.Enum.Parse(typeof(VlanStatus), _coidArray[3][_i].Value) : VlanStatus.NotAvailable,
                        VlanName = _coidArray[1][_i] != null ? _coidArray[1][_i].Value : null,
                        VlanTag = _coidArray[2][_i] != null ? ((int)_coidArray[2][_i].NumberValue).ToString("X8") : null,
                        VlanIfIndex = null
                		});
                }
            }
    }
	}
}
