/*
 * Adds two per-address SNMP values to the base IP address poll, returning them in a map keyed by
 * address. DoPoll runs the base SNMP poll and hands its result, along with the GetOids fetch, to
 * DoPollInternal. Every address is seeded with a null entry first. As a result, IPv6 addresses and
 * addresses whose lookup raised an SNMP response error stay in the map without a value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses;
using ValteMex.Orion.Core.Pollers.Node.Results;
using ValteMex.Orion.Pollers.Framework;

using COID = ValteMex.Net.SNMP.COID;
using SnmpResponseException = ValteMex.Orion.Pollers.Framework.SNMP.SnmpResponseException;

namespace ValteMex.NTM.Pollers.Topology.SNMP
{
    public class NtmSnmpIpAddressesPoller : SNMPIPAddressesPoller
    {
        public const string PollerType = "N.IPAddress.SNMP.NTMGeneric";

        public override PollerDescription Description
        {
            get
            {

                return new PollerDescription
                {
                    PollerType = PollerType,
                    ResultType = typeof(NtmIPAddressesResults).Name
                };
            }
        }

        /// <summary>
        /// Adds the mask and interface index of each address to the base poller's addresses.
        /// </summary>
        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            return DoPollInternal(base.DoPoll(pollerSettings) as IPAddressesResults, GetOids);
        }

        /// <summary>
        /// getOids takes the two OIDs in order and must return them in that order: element 0
        /// supplies the tuple's string and element 1 its int.
        /// </summary>
        internal PollerResultBase DoPollInternal(IPAddressesResults originalResult, Func<List<string>, List<COID>> getOids)
        {
            var result = new NtmIPAddressesResults();
            // A null base result (including a failed `as` cast) or a non-success outcome goes to
            // the else branch, so no per-address queries run.
            if (originalResult != null && originalResult.Outcome == Orion.Pollers.Framework.ResultState.Success)
            {
                result.Outcome = Orion.Pollers.Framework.ResultState.Success;

                foreach (var _ip in originalResult.NodeIPAddresses)
                {
                    // Seeding every address with null means the key set matches the base result
                    // even when later lookups are skipped.
                    result.SubnetsAndIndexes.Add(_ip.IPAddress, null);
                }

                foreach (var _ip in originalResult.NodeIPAddresses)
                {
                    // Only IPv4 addresses are queried. IPAddress.Parse throws FormatException on
                    // an unparsable address, and that exception is not caught here.
                    if (IPAddress.Parse(_ip.IPAddress).AddressFamily == AddressFamily.InterNetwork)
                    {
                        try
                        {
                            var _oids = getOids(new List<string>
                            {
                                string.Format("{0}.{1}", "1.3.6.1.2.1.4.20.1.3", _ip.IPAddress),
                                string.Format("{0}.{1}", OIDS.Topology.Addresses.IpAdEntIfIndex, _ip.IPAddress)
                            });

                            result.SubnetsAndIndexes[_ip.IPAddress] = new Tuple<string, int?>(_oids[0].Value, (int)_oids[1].NumberValue);
                        }
                        catch (SnmpResponseException)
                        {
                            // Address was deleted meantime when device was polled, so OID doesn't exist anymore
                            continue;
                        }
                    }

                }
            }
            else
            {
                // With no base result, the outcome is Fail with no error. Otherwise the base
                // outcome and error are copied unchanged.
                result.Outcome = originalResult != null ? originalResult.Outcome : Orion.Pollers.Framework.ResultState.Fail;
                result.Error = originalResult != null ? originalResult.Error : null;
            }

            return result;
        }
    }
}
