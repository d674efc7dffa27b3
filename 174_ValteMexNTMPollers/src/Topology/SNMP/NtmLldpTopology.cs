/*
 * Collects remote-system entries over SNMP in two passes and returns them as a NodeLldpResult.
 * DoPoll first reads a management-address table and builds a map keyed by local port number and
 * remote index. It then reads the remote-systems columns and passes both to ParseLldpResults. That
 * method builds one NtmLldpTopologyItem per row, copies the remote IP address and ifIndex from the
 * map when the same key exists, and can drop entries that found no address. PortToIPAddressMap
 * offers the same map collapsed to one entry per local port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Net.SNMP;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using LldpTopologyItem = ValteMex.Topology.Pollers.Results.LldpTopologyItem;
using NodeLldpResult = ValteMex.Topology.Pollers.Results.NodeLldpResult;

namespace ValteMex.NTM.Pollers.Topology.SNMP
{
    public class NtmLldpTopology : LldpTopology
    {
        public const string PollerType = "N.NtmTopology_LLDP.SNMP.lldpRemoteSystemsData";

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = NtmLldpTopology.PollerType,
                    ResultType = typeof(NodeLldpResult).Name
                };
            }
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            this.LogPoll();

            var result = new NodeLldpResult { Outcome = ResultState.Failed };
            // This first table is read only to build the address map; the oids variable is then
            // reused for the second table.
            var oids = GetTable(
                new[]
                    {
                        "1.0.8802.1.1.2.1.4.2.1.3.", "1.0.8802.1.1.2.1.4.2.1.4."
                    });

            // The keys are the pair of local port number and remote index taken from the OID text,
            // the same pair ParseLldpResults derives from each remote-systems row, which is how
            // the two tables are joined.
            Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry> portToIpMap = PortToIPAddressMapByLocalPortNumberRemIndex(oids);

            // lldpRemoteSystemsData table
            oids = GetTable(new[]
                                {
                                    "1.0.8802.1.1.2.1.4.1.1.7.", // lldpRemPortId
                                    "1.0.8802.1.1.2.1.4.1.1.8.", // lldpRemPortDesc
                                    "1.0.8802.1.1.2.1.4.1.1.9.", // lldpRemSysName
                                    "1.0.8802.1.1.2.1.4.1.1.5." // lldpRemChassisId
                                });

            // When true, rows whose key has no address in the map are left out of the result;
            // false is passed as the fallback value.
            var skipldpunknownnodes = ConfigReader.ReadConfiguration<bool>("SkipUnknownLDPNodes", bool.Parse, false);
            this.ParseLldpResults(oids, portToIpMap, skipldpunknownnodes, result);
            return result;
        }

        internal void ParseLldpResults(COID[][] oids, Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry> ipMap, bool skipLdpUnknownNodes, NodeLldpResult result)
        {
            var items = new List<NtmLldpTopologyItem>();
            if (oids.Length > 0)
            {
                // Any character outside space to U+007F, such as a control byte, makes a field be
                // reported by its HexValue.
                var regexASCII = new Regex("[^ -\u007F]");
                // LocalPortNumber and NtmIndex are the second and third dot-separated segments of
                // the first column's OID text, so "0.5.2" gives 5 and 2. RemoteSystemName uses the
                // fourth column when its value is non-empty and otherwise falls back to the fifth.
                for (int i = 0; i < oids[0].Length; i++)
                {
                    var item = new NtmLldpTopologyItem
                         {
                             LocalPortNumber = (oids[0][i]) != null ? int.Parse(oids[0][i].OID.Split(".".ToCharArray())[1]) : 0,
                             NtmIndex = (oids[0][i]) != null ? int.Parse(oids[0][i].OID.Split(".".ToCharArray())[2]) : 0,
                             RemotePortId = (oids[1][i]) != null ? regexASCII.IsMatch(oids[1][i].Value) ? oids[1][i].HexValue : oids[1][i].Value : string.Empty,
                             RemotePortDescription = (oids[2][i]) != null ? oids[2][i].Value : string.Empty,
                             RemoteSystemName = (oids[3][i]) != null && !string.IsNullOrEmpty(oids[3][i].Value) ? regexASCII.IsMatch(oids[3][i].Value) ? oids[3][i].HexValue : oids[3][i].Value :
                              (oids[4][i]) != null ? regexASCII.IsMatch(oids[4][i].Value) ? oids[4][i].HexValue : oids[4][i].Value : string.Empty
                         };

                    LldpRemoteManAddrEntry remoteManAddrEntry;
                    // A row with no matching key keeps whatever RemoteIpAddress and RemoteIfIndex
                    // the new item starts with, which the skip check below treats as unknown when
                    // empty or null.
                    if (ipMap.TryGetValue(Tuple.Create(item.LocalPortNumber, item.NtmIndex), out remoteManAddrEntry))
                    {
                        item.RemoteIpAddress = remoteManAddrEntry.IpAddress;
                        item.RemoteIfIndex = remoteManAddrEntry.IfIndex;
                    }

                    // skip entries without IP address
                    if (skipLdpUnknownNodes && string.IsNullOrEmpty(item.RemoteIpAddress))
                        continue;
                    items.Add(item);
                }
            }

            result.Items = items.ToArray();

            // Outcome stays Failed, with error 4000, when no rows were read or all of them were
            // skipped.
            if (result.Items.Length > 0)
            {
                result.Outcome = ResultState.Success;
            }
            else
            {
                result.Error = new ResultError(4000u, "No LLDP entries were collected from device");
            }
        }

        /// <summary>
        /// Collapses the keyed map to one entry per local port number. When several remote indexes
        /// share a port, the entry that comes last in its group wins, so the choice follows the
        /// map's enumeration order.
        /// </summary>
        public static Dictionary<int, LldpRemoteManAddrEntry> PortToIPAddressMap(COID[][] oids)
        {
            return
                PortToIPAddressMapByLocalPortNumberRemIndex(oids).GroupBy(it => it.Key.Item1).ToDictionary(g => g.Key, g => g.Last().Value);

        }

        /// <summary>
        /// Parses each row's OID text rather than its value. Segment 1 is the local port number,
        /// segment 2 the remote index, segment 4 the address subtype, and segments 5 onward the
        /// address itself. IpAddress keeps the raw OID text when there are five segments or fewer,
        /// or when the subtype is not handled.
        /// </summary>
        internal static Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry> PortToIPAddressMapByLocalPortNumberRemIndex(COID[][] oids)
        {
            var map = new Dictionary<Tuple<int, int>, LldpRemoteManAddrEntry>();
            if (oids != null && oids.Length > 0 && oids[0].Length > 0)
            {
                for (int i = 0; i < oids[0].Length; i++)
                {
                    if (oids[0][i] != null)
                    {
                        var remoteManAddrEntry = new LldpRemoteManAddrEntry();
                        string[] ipAddrbase = oids[0][i].OID.Split(new char[] { '.' });

                        int localPortNum = int.Parse(ipAddrbase[1]);
                        int remIndex = int.Parse(ipAddrbase[2]);
                        remoteManAddrEntry.IpAddress = (oids[0][i].OID);
                        if (ipAddrbase.Length > 5)
                        {
                            int addrSubType = int.Parse(ipAddrbase[4]);
                            switch (addrSubType)
                            {
                                //IPv4
                                case 4:// Save IPv4
                                    remoteManAddrEntry.IpAddress =
                                        string.Format("{0}.{1}.{2}.{3}", ipAddrbase[5], ipAddrbase[6], ipAddrbase[7],
                                                      ipAddrbase[8]);
                                    break;

                                //IPv6
                                case 10:
                                case 17://This 17 also Actualy also IPv6
                                    // Each segment is taken as a character code, so segments 102,
                                    // 101, 56 and 48 produce the text "fe80".
                                    var ipv6 = new StringBuilder();
                                    for (int j = 5; j < ipAddrbase.Length; j++)
                                    {
                                        ipv6.Append((char)Int32.Parse(ipAddrbase[j]));
                                    }
                                    remoteManAddrEntry.IpAddress = ipv6.ToString();
                                    break;

                                // IPv6 as hexa text readable
                                case 16: // IPv6
                                    var ipv6hexabuilder = new StringBuilder();
                                    int index = 0;
                                    for (int j = 5; j < ipAddrbase.Length; j++)
                                    {
                                        // A colon goes before every second byte after the first
                                        // pair, and each byte becomes two hex digits, so 32, 1, 13
                                        // and 184 become "2001:0DB8".
                                        if (index != 0 && index % 2 == 0)
                                        {
                                            ipv6hexabuilder.Append(":");
                                        }
                                        ipv6hexabuilder.Append(int.Parse(ipAddrbase[j]).ToString("X2"));
                                        index++;
                                    }
                                    remoteManAddrEntry.IpAddress = ipv6hexabuilder.ToString();
                                    break;
                            }
                            // The interface index is read only for rows long enough to carry an
                            // address; shorter rows keep the default IfIndex.
                            var coid = oids[2][i];
                            remoteManAddrEntry.IfIndex = coid == null ? 0 : Convert.ToInt32(coid.NumberValue);
                        }
                        // The indexer overwrites, so for a repeated key the row read last is kept.
                        map[Tuple.Create(localPortNum, remIndex)] = remoteManAddrEntry;
                    }
                }
            }
            return map;
        }
    }
}
