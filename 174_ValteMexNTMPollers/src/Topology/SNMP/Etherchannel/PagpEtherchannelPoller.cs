/*
 * Reads the PAgP protocol configuration and channel tables over SNMP into a
 * PagpEtherchannelResult. DoPoll reads the two tables in turn and ends Successful, leaving an
 * array null when its table has no rows. DoInventory probes two columns and reports support only
 * when both return data.
 */
using System;
using ValteMex.NTM.Pollers.Topology.Results.Etherchannel;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.SNMP.Etherchannel
{
	public class PagpEtherchannelPoller : TopologyPollerBase
	{
		public const string PollerType = "N.Etherchannel_PAgP.SNMP";

		protected override PollerResultBase CreateResultInstance()
		{
			return new PagpEtherchannelResult();
		}

		public override PollerDescription Description
		{
			get { return new PollerDescription
					{
						PollerType = PollerType,
						ResultType = typeof (PagpEtherchannelResult).Name
					}; }
		}

		protected override PollerResultBase DoPoll( PollerSettingsBase pollerSettings )
		{
			PagpEtherchannelResult pagpEtherchannelResult = (PagpEtherchannelResult)CreateResultInstance();
			// Seven OIDs are requested but columns 0 to 7 are read: column 0's OID gives the
			// interface index, and columns 1 to 7 hold the requested values in order.
			COID[][] cpaggObjects = GetTable("1.3.6.1.4.1.9.9.98.1.2.1.1.1",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.2",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.7",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.10",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.12",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.13",
				"1.3.6.1.4.1.9.9.98.1.2.1.1.14");

			// The row count comes from column 0, and every other column is indexed with the same
			// row number.
			if (cpaggObjects.Length > 0 && cpaggObjects[0].Length > 0)
			{
				pagpEtherchannelResult.PagpProtocolConfigTable = new PagpProtocolConfigItem[cpaggObjects[0].Length];
				for (int i = 0; i < cpaggObjects[0].Length; ++i)
				{
					pagpEtherchannelResult.PagpProtocolConfigTable[i] = new PagpProtocolConfigItem
					{
						IfIndex = Int32.Parse(cpaggObjects[0][i].OID),
						OperationMode = (int)cpaggObjects[1][i].NumberValue,
						PortState = (int)cpaggObjects[2][i].NumberValue,
						PartnerDeviceId = cpaggObjects[3][i].Value,
						PartnerIfIndex = (int)cpaggObjects[4][i].NumberValue,
						PartnerGroupIfIndex = (int)cpaggObjects[5][i].NumberValue,
						PartnerDeviceName = cpaggObjects[6][i].Value,
						PartnerPortName = cpaggObjects[7][i].Value,
					};
				}
			}

			// The variable is reused for the channel table; the configuration rows are already
			// stored, so nothing from the first read is lost.
			cpaggObjects = GetTable("1.3.6.1.4.1.9.9.98.1.1.1.1.1", "1.3.6.1.4.1.9.9.98.1.1.1.1.8");
			if (cpaggObjects.Length > 0 && cpaggObjects[0].Length > 0)
			{
				pagpEtherchannelResult.PagpEtherChannelTable = new PagpEtherChannelItem[cpaggObjects[0].Length];
				for (int i = 0; i < cpaggObjects[0].Length; ++i)
				{
					// EthcOperationMode comes from column 1 and GroupIfIndex from column 2,
					// matching the two OIDs in request order.
					pagpEtherchannelResult.PagpEtherChannelTable[i] = new PagpEtherChannelItem
					{
						IfIndex = Int32.Parse(cpaggObjects[0][i].OID),
						EthcOperationMode = (int)cpaggObjects[1][i].NumberValue,
						GroupIfIndex = (int)cpaggObjects[2][i].NumberValue,
					};
				}
			}

			pagpEtherchannelResult.Outcome = ResultState.Successful;
			return pagpEtherchannelResult;
		}

		protected override InventoryResultBase DoInventory( InventorySettingsBase inventorySettings )
		{
			// A null or empty answer for either column returns NotSupported; only when both checks
			// pass does the method return SupportedResult.
			COID[][] inv = GetTable("1.3.6.1.4.1.9.9.98.1.2.1.1.1");

			if ((inv == null) || (inv.Length == 0))//if vendor doesn't support
				return InventoryPollerResult.NotSupportedResult;

			inv = GetTable("1.3.6.1.4.1.9.9.98.1.1.1.1.8");

			if ((inv == null) || (inv.Length == 0))//if vendor doesn't support
				return InventoryPollerResult.NotSupportedResult;

			return InventoryPollerResult.SupportedResult;
		}
	}
}
