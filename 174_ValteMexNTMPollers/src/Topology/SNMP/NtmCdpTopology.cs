/*
 * Reads a device's cache table over SNMP and turns each row into an NtmCdpTopologyItem inside a
 * NodeCdpResult. DoPoll fetches the columns with GetTable, reads the SkipUnknownCDPNodes setting
 * and hands both to ParseCdpTopologyResults, which fills the result and decides its outcome. Rows
 * are matched across columns by position, so index i in every column belongs to the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using ValteMex.Net.SNMP;
using ValteMex.NTM.Common.Helpers;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.SNMP
{
    public class NtmCdpTopology : CdpTopology
    {
        public const string PollerType = "N.NtmTopology_CDP.SNMP.cdpCacheTable";
        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription()
                {
                    PollerType = NtmCdpTopology.PollerType,
                    ResultType = typeof(NodeCdpResult).Name
                };
            }
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NodeCdpResult();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            this.LogPoll();

            // The result starts as Failed and becomes Success only once ParseCdpTopologyResults
            // has built at least one item.
            var result = new NodeCdpResult { Outcome = ResultState.Failed };

            var oids = GetTable(new[] 
            { 
                "1.3.6.1.4.1.9.9.23.1.2.1.1.3.",
                "1.3.6.1.4.1.9.9.23.1.2.1.1.4.",
                "1.3.6.1.4.1.9.9.23.1.2.1.1.6.",
                "1.3.6.1.4.1.9.9.23.1.2.1.1.7.",
                "1.3.6.1.4.1.9.9.23.1.2.1.1.5",
            });

            // The value false is passed as the fallback; when the setting is true, rows without an
            // address are dropped.
            var skipculldpunknownnodes = ConfigReader.ReadConfiguration<bool>("SkipUnknownCDPNodes", bool.Parse, false);
            this.ParseCdpTopologyResults(oids, skipculldpunknownnodes, result);
            return result;
        }

        internal void ParseCdpTopologyResults(COID[][] oids, bool skipCdpUnknownNodes, NodeCdpResult result)
        {
            var items = new List<NtmCdpTopologyItem>();

            if (oids.Length > 0)
            {
                // Matches any character outside the range from space to U+007F, so a text field
                // holding a control character is reported by its HexValue instead of its Value.
                var regexASCII = new Regex("[^ -\u007F]");
                // The row count comes from the first column, and every other column is read at the
                // same index. IfIndex is the first dot-separated segment of the first column's OID
                // text, so "12.3" gives 12.
                for (int i = 0; i < oids[0].Length; i++)
                {
                    // With skipping on, a row is dropped when its third column, the one read as
                    // IpAddress, is missing or has an empty Value or HexValue.
                    if (skipCdpUnknownNodes &&
                        (oids[2][i] == null || string.IsNullOrEmpty(oids[2][i].Value) || string.IsNullOrEmpty(oids[2][i].HexValue)))
                        continue;

                    //handling empty values
                    var item = new NtmCdpTopologyItem
                                   {
                                       IfIndex = oids[0][i] == null ? 0 : int.Parse(oids[0][i].OID.Split(new char[] { '.' }).First()),
                                       CacheAddressType = oids[1][i] == null ? 0 : Convert.ToInt32(oids[1][i].NumberValue),
                                       IpAddress = oids[2][i] == null || string.IsNullOrEmpty(oids[2][i].HexValue) ? string.Empty : GetIPAddressFromHexValue(oids[2][i].HexValue),
                                       DeviceId = oids[3][i] == null ? string.Empty : regexASCII.IsMatch(oids[3][i].Value) ? oids[3][i].HexValue : oids[3][i].Value,
                                       DevicePort = oids[4][i] == null ? string.Empty : regexASCII.IsMatch(oids[4][i].Value) ? oids[4][i].HexValue : oids[4][i].Value,
                                       CacheVersion = (oids[5][i]) != null ? oids[5][i].Value : string.Empty
                                   };
                    items.Add(item);
                }
            }

            result.Items = items.ToArray();

            // An empty table, or one where every row was skipped, leaves Outcome at Failed and
            // attaches error 4000.
            if (result.Items.Length > 0)
            {
                result.Outcome = ResultState.Success;
            }
            else
            {
                result.Error = new ResultError(4000u, "No CDP entries were collected from device");
            }
        }

        /// <summary>
        /// Turns an eight-character hex string into IP text by parsing it as a 32-bit value and
        /// reversing its bytes. Any other length is returned unchanged, and null or empty input
        /// gives null.
        /// </summary>
        internal static string GetIPAddressFromHexValue(string hexValue)
        {
            string result = null;
            if (!string.IsNullOrEmpty(hexValue))
            {
                // Hex above 7FFFFFFF parses to a negative Int32, and the uint cast keeps the same
                // bits, so "FFFFFFFF" still yields 0xFFFFFFFF. Non-hex characters throw
                // FormatException into the caller.
                if (hexValue.Length == 8)
                {
                    // We convert from LSB to MSB
                    result = new IPAddress(ReverseBytes((uint)Int32.Parse(hexValue, System.Globalization.NumberStyles.AllowHexSpecifier))).ToString();
                }
                else
                {
                    // Longer forms, such as a 32-digit hex string, pass through as raw hex text.
                    result = hexValue;
                }
            }
            return result;
        }
    }
}
