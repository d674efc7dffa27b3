/*
 * Lists VLANs on Allied Telesis switches. An inventory poll walks only the name column and returns
 * id and name pairs. A full poll reads the name and index columns as a table and marks every VLAN
 * it builds as Operational. VlanInventoryOIDs gives the base class those two column roots.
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
    public class AlliedTelesisVlanPoller : VlansPollerBase
	{ 
        public const string PollerType = "N.Topology_Vlans.SNMP.AlliedTelesis";
		public AlliedTelesisVlanPoller()
            : base("N.Topology_Vlans.SNMP.AlliedTelesis")
        {
        }

		protected override string[] VlanInventoryOIDs
		{
			get
			{
				return new[]
				       	{
				       		"1.3.6.1.4.1.207.8.17.3.1.1.1", // ATWS-VLAN-MIB::awsVLANIndex
				       		"1.3.6.1.4.1.207.8.17.3.1.1.2" // ATWS-VLAN-MIB::awsVLANName
				       	};
			}
		}

        protected override void DoPollInternal(List<VlanItem> resultList)
        {
            // The inventory path returns early, so it never sets status or tag.
            if (PollerSettings.InventoryPoll)
            {
                // Vlan name
                var names = GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.207.8.17.3.1.1.2")); // ATWS-VLAN-MIB::awsVLANName
                resultList.AddRange(names.Select(p => new VlanItem
                {
                    VlanID = p.GetIndexFromOid(),
                    VlanName = p.Value,
                }));
                return;
            }

           string[] _oidNames =
            {
                "1.3.6.1.4.1.207.8.17.3.1.1.2", // ATWS-VLAN-MIB::awsVLANName
                "1.3.6.1.4.1.207.8.17.3.1.1.1" // ATWS-VLAN-MIB::awsVLANIndex
            };

            var _coidArray = GetTable(_oidNames);

            // Length 3 means a leading array plus one array per requested column. Any other result
            // adds nothing.
            if (_coidArray != null && _coidArray.Length == 3)
            {
                // The loop length comes from array 0, and the ID is taken from whichever column
                // cell is present in the row.
                for (int _i = 0; _i < _coidArray[0].Length; _i++)
                {
                    resultList.Add(new VlanItem
                    {
                        VlanID = (_coidArray[1][_i] ?? _coidArray[2][_i]).GetIndexFromOid(),
                        VlanStatus = VlanStatus.Operational,
                        VlanName = _coidArray[1][_i] != null ? _coidArray[1][_i].Value : null,
                        VlanTag = _coidArray[2][_i] != null ? ((int)_coidArray[2][_i].NumberValue).ToString("X8") : null,
                        VlanIfIndex = null
                		});
                }
            }
    }
	}
}
