/*
 * Reads the LACP aggregator and aggregation port tables over SNMP into a LacpEtherchannelResult.
 * DoPoll reads the aggregator table first and the port table second; only a failure in the second
 * read marks the result Failed. Each GetTable result is read with column 0's OID as the interface
 * index and columns 1 to N as the requested OIDs in order. DoInventory reports support only when
 * both probed columns return data.
 */
using System;
using ValteMex.NTM.Pollers.Topology.Results.Etherchannel;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.SNMP.Etherchannel
{
	public class LacpEtherchannelPoller : TopologyPollerBase
	{
		public const string PollerType = "N.Etherchannel_LACP.SNMP";

		protected override PollerResultBase CreateResultInstance()
		{
			return new LacpEtherchannelResult();
		}

		public override PollerDescription Description
		{
			get { return new PollerDescription
					{
						PollerType = PollerType,
						ResultType = typeof (LacpEtherchannelResult).Name
					}; }
		}

		protected override PollerResultBase DoPoll( PollerSettingsBase pollerSettings )
		{
			LacpEtherchannelResult lacpEtherchannelResult = (LacpEtherchannelResult)CreateResultInstance();
			COID[][] dot3adObjects = GetTable("1.2.840.10006.300.43.1.1.1.1.6", "1.2.840.10006.300.43.1.1.1.1.2", "1.2.840.10006.300.43.1.1.1.1.8");
			// With no rows, the aggregator array stays null, yet the poll can still end
			// Successful.
			if(dot3adObjects.Length > 0 && dot3adObjects[0].Length > 0)
			{
				lacpEtherchannelResult.Dot3adAggTable = new Dot3adAggItem[dot3adObjects[0].Length];
				for (int i = 0; i < dot3adObjects[0].Length; ++i)
				{
					// MacAddress and PartnerSystemID use the hex form only when it has 12 digits,
					// which is six bytes; otherwise the plain value text is kept.
					lacpEtherchannelResult.Dot3adAggTable[i] = new Dot3adAggItem
					{
						IfIndex = Int32.Parse(dot3adObjects[0][i].OID),
						ActorAdminKey = (int) dot3adObjects[1][i].NumberValue,
						MacAddress = dot3adObjects[2][i].HexValue.Length == 12 ? dot3adObjects[2][i].HexValue : dot3adObjects[2][i].Value,
						PartnerSystemID = dot3adObjects[3][i].HexValue.Length == 12 ? dot3adObjects[3][i].HexValue : dot3adObjects[3][i].Value,
					};
				}
			}

			try
			{
				dot3adObjects = GetTable("1.2.840.10006.300.43.1.2.1.1.24",
					"1.2.840.10006.300.43.1.2.1.1.4",
					"1.2.840.10006.300.43.1.2.1.1.12",
					"1.2.840.10006.300.43.1.2.1.1.21",
					"1.2.840.10006.300.43.1.2.1.1.23");
			}
			catch (Exception)
			{
				// The aggregator rows already built are dropped, so a failed result carries
				// neither table.
				lacpEtherchannelResult.Dot3adAggTable = null;
				lacpEtherchannelResult.Outcome = ResultState.Failed;
				return lacpEtherchannelResult;
			}

			if (dot3adObjects.Length > 0 && dot3adObjects[0].Length > 0)
			{
				lacpEtherchannelResult.Dot3adAggPortTable = new Dot3adAggPortItem[dot3adObjects[0].Length];
				for (int i = 0; i < dot3adObjects[0].Length; i++)
				{
					// A status counts as set only when its binary form has 8 digits and starts
					// with 1: BC gives 10111100, which is true, and 3C gives 111100, which is
					// false.
					string portStatus = GetBinaryString(dot3adObjects[4][i]);
					string partnerPortStatus = GetBinaryString(dot3adObjects[5][i]);

					lacpEtherchannelResult.Dot3adAggPortTable[i] = new Dot3adAggPortItem
					{
						IfIndex = Int32.Parse(dot3adObjects[0][i].OID),
						AggregateOrIndividual = ((int)dot3adObjects[1][i].NumberValue) == 1,
						ActorAdminKey = ((int)dot3adObjects[2][i].NumberValue),
						SelectedAggID = (int)dot3adObjects[3][i].NumberValue,
						PortStatus = portStatus.Length == 8 && portStatus[0] == '1',
						PartnerPortStatus = partnerPortStatus.Length == 8 && partnerPortStatus[0] == '1',
					};
				}
			}

			lacpEtherchannelResult.Outcome = ResultState.Successful;
			return lacpEtherchannelResult;
		}

		private static string GetBinaryString(COID coid)
		{
			if (string.IsNullOrEmpty(coid.HexValue))
			{
				return string.Empty;
			}

			// Leading zeros are lost in the conversion, and an empty hex value yields an empty
			// string, which the caller reads as false.
			return Convert.ToString(Convert.ToInt32(coid.HexValue, 16), 2);
		}

		protected override InventoryResultBase DoInventory( InventorySettingsBase inventorySettings )
		{
			COID[][] inv = GetTable("1.2.840.10006.300.43.1.1.1.1.2");

			// Support needs both columns; a null or empty table from either read returns
			// NotSupported.
			if ((inv == null) || (inv.Length == 0))//if vendor doesn't support
				return InventoryPollerResult.NotSupportedResult;

			inv = GetTable("1.2.840.10006.300.43.1.2.1.1.3");

			if ((inv == null) || (inv.Length == 0))//if vendor doesn't support
				return InventoryPollerResult.NotSupportedResult;

			return InventoryPollerResult.SupportedResult;
		}
	}
}
