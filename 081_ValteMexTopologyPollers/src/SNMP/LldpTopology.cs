/*
 * Reads LLDP neighbour data over SNMP from two tables: the remote management address table and the
 * remote systems table. It builds one LldpTopologyItem per row of the systems table. Rows of both
 * tables are joined on the pair of local port number and remote index taken from the returned
 * OIDs, which fills in the remote IP address and interface index. Text values that contain
 * non-ASCII characters are replaced by their hex form. Inventory treats the device as supported
 * when a GetNext on the first column returns an OID inside that column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Topology.Pollers.Settings;

namespace ValteMex.Topology.Pollers.SNMP
{
	public class LldpTopology : TopologyPollerBase
	{
		public const string PollerType = "N.Topology_LLDP.SNMP.lldpRemoteSystemsData";

		public override PollerDescription Description => new PollerDescription {PollerType = PollerType, ResultType = typeof(NodeLldpResult).Name};

		protected TopologyInventorySettings InventorySettings { get; set; }

		protected override PollerResultBase CreateResultInstance()
		{
			return new NodeLldpResult();
		}

		protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
		{
			LogPoll();

			var result = new NodeLldpResult {Outcome = ResultState.Failed};

			COID[][] rManAddrresult = GetTable(new[]
			{
				"1.0.8802.1.1.2.1.4.2.1.3.",//lldpRemManAddrIfSubtype
				"1.0.8802.1.1.2.1.4.2.1.4."//lldpRemManAddrIfId
			});

			// Keyed by (local port number, remote index). The systems-table rows below look
			// entries up with the same pair.
			var manAddrDictionary = PortToIPAddressMapByLocalPortNumberRemIndex(rManAddrresult);

			COID[][] rtable = GetTable(new[]
			{
				"1.0.8802.1.1.2.1.4.1.1.7.",//lldpRemPortId
				"1.0.8802.1.1.2.1.4.1.1.8.",//lldpRemPortDesc
				"1.0.8802.1.1.2.1.4.1.1.9.",//lldpRemSysName
				"1.0.8802.1.1.2.1.4.1.1.5.",//lldpRemChassisId
			});

			result.Items = new LldpTopologyItem[rtable[0].Length];
			if (rtable.Length > 0)
			{
				// Matches any character outside 0x00 to 0x7F. Values that contain one are reported
				// through HexValue instead of Value.
				var regex = new Regex("[^\x00-\x7F]");
				for (int r = 0; r < rtable[0].Length; r++)
				{
					// Column 0 gives the keys: the second and third dot-separated segments of its
					// OID become LocalPortNumber and Index, or 0 when the cell is null. int.Parse
					// throws if either segment is not an integer. RemoteSystemName uses column 3
					// when it is non-empty, then column 4, then an empty string.
					result.Items[r] = new LldpTopologyItem
					{
						LocalPortNumber = rtable[0][r] != null ? int.Parse(rtable[0][r].OID.Split(".".ToCharArray())[1]) : 0,
						Index = rtable[0][r] != null ? int.Parse(rtable[0][r].OID.Split(".".ToCharArray())[2]) : 0,
						RemotePortId = rtable[1][r] != null ? (regex.IsMatch(rtable[1][r].Value) ? rtable[1][r].HexValue : rtable[1][r].Value) : string.Empty,
						RemotePortDescription = rtable[2][r] != null ? rtable[2][r].Value : string.Empty,
						RemoteSystemName = rtable[3][r] != null && !string.IsNullOrEmpty(rtable[3][r].Value)
							? (regex.IsMatch(rtable[3][r].Value) ? rtable[3][r].HexValue : rtable[3][r].Value)
							: rtable[4][r] != null ? (regex.IsMatch(rtable[4][r].Value) ? rtable[4][r].HexValue : rtable[4][r].Value) : string.Empty
					};

					// Rows with no matching management address keep the default RemoteIpAddress
					// and RemoteIfIndex.
					if (manAddrDictionary.TryGetValue(Tuple.Create(result.Items[r].LocalPortNumber, result.Items[r].Index), out var endpoint))
					{
						result.Items[r].RemoteIpAddress = endpoint.IpAddress;
						result.Items[r].RemoteIfIndex = endpoint.IfIndex;
					}
				}
			}

			// Success needs at least one row; an empty table gives Failed with error 4000.
			if (result.Items.Length > 0)
			{
				result.Outcome = ResultState.Success;
			}
			else
			{
				result.Error = new ResultError(4000u, "No LLDP entries were collected from device");
			}

			return result;
		}

		protected override InventoryResultBase DoInventory(InventorySettingsBase inventorySettings)
		{
			InventorySettings = SettingsHelper.ValidateInventorySettings<TopologyInventorySettings>(inventorySettings);

			try
			{
				// GetNext returns the next OID after the prefix. If that OID still starts with the
				// prefix, the column has data; otherwise the walk has left the table.
				var firstPollerTableItem = GetNextOids(new List<string> {"1.0.8802.1.1.2.1.4.1.1.7."}).FirstOrDefault(oid => oid.OID.StartsWith("1.0.8802.1.1.2.1.4.1.1.7."));

				return firstPollerTableItem != null
					? InventoryPollerResult.SupportedResult
					: InventoryPollerResult.NotSupportedResult;
			}
			catch (SnmpResponseException sex)
			{
				// An SNMP error 31002 means not supported; any other SNMP error is rethrown to the
				// caller.
				if (sex.ErrorNumber == 31002u)
					return InventoryPollerResult.NotSupportedResult;

				throw;
			}
		}

		/// <summary>
		/// Create a dictionary with key localPort and Value RemoteIpAddress eg : ('60002', '10.199.8.147').
		/// </summary>
		public static Dictionary<int, LldpRemoteManAddrEntry> PortToIPAddressMap(COID[][] oids)
		{
			// Reduces the pair keys to the local port alone. When a port has several remote
			// indexes, the entry enumerated last for that port wins, so keys (5,1) and (5,2) give
			// one entry for port 5.
			return PortToIPAddressMapByLocalPortNumberRemIndex(oids).GroupBy(it => it.Key.Item1).ToDictionary(g => g.Key, g => g.Last().Value);
		}

		private static Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry> PortToIPAddressMapByLocalPortNumberRemIndex(COID[][] oids)
		{
			var manAddrDictionary = new Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry>();
			// Null input, or input whose first column is empty, returns an empty dictionary. Null
			// cells in column 0 are skipped.
			if (oids != null && oids.Length > 0 && oids[0].Length > 0)
			{
				for (int ipRouteIndex = 0; ipRouteIndex < oids[0].Length; ipRouteIndex++)
				{
					if (oids[0][ipRouteIndex] == null)
						continue;

					var item = new LldpRemoteManAddrEntry();

					// Segments 1 and 2 hold the local port and remote index. Segment 4 holds the
					// address subtype, and segments 5 onward hold the address, one number per
					// byte.
					var oidSplit = oids[0][ipRouteIndex].OID.Split(new[] {'.'});
					var localPort = int.Parse(oidSplit[1]);
					var rIndex = int.Parse(oidSplit[2]);

					// The raw OID string stays as the address for unknown subtypes and for OIDs
					// with five or fewer segments.
					item.IpAddress = oids[0][ipRouteIndex].OID;
					if (oidSplit.Length > 5)
					{
						var addressSubType = int.Parse(oidSplit[4]);
						switch (addressSubType)
						{
							// LLDP_MGMT_ADDR_SUBTYPE_IPV4 = 4
							case 4:
								// The four segments are joined with dots in order; any segments
								// after the fourth are ignored.
								item.IpAddress = $"{oidSplit[5]}.{oidSplit[6]}.{oidSplit[7]}.{oidSplit[8]}";
								break;
							// address stored as a character string
							case 10:
							case 17:
								// Each segment is taken as a character code, so segments 97 and 98
								// give "ab".
								var value = new StringBuilder();
								for (var i = 5; i < oidSplit.Length; i++)
								{
									value.Append((char)int.Parse(oidSplit[i]));
								}

								item.IpAddress = value.ToString();
								break;
							// LLDP_MGMT_ADDR_SUBTYPE_IPV6 = 16
							case 16: // eg : 1.0.8802.1.1.2.1.4.2.1.3.1.16.254.128.0.0.0.0.0.0.0.66.153.255.254.58.155.69
								var v6value = new StringBuilder();
								var counter = 0;
								for (var i = 5; i < oidSplit.Length; i++)
								{
									// Each byte becomes two uppercase hex digits, with a colon
									// before every byte pair after the first. So segments 254,
									// 128, 0, 0 give FE80:0000, and leading zeros are kept.
									if (counter != 0 && counter % 2 == 0)
									{
										v6value.Append(":");
									}

									v6value.Append(int.Parse(oidSplit[i]).ToString("X2"));
									counter++;
								}

								item.IpAddress = v6value.ToString();
								break;
						}

						// Read from column 2 of the same row, this is 0 when the cell is null. It
						// is only set for OIDs longer than five segments.
						var ifIndex = oids[2][ipRouteIndex];
						item.IfIndex = ifIndex == null ? 0 : Convert.ToInt32(ifIndex.NumberValue);
					}

					// A repeated key overwrites the earlier entry, so the last row for a pair
					// wins.
					manAddrDictionary[Tuple.Create(localPort, rIndex)] = item;
				}
			}

			return manAddrDictionary;
		}
	}
}
