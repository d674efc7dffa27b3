/*
 * Maps each address string to a tuple of mask text and index, or to null when the ICMP poller
 * learned no mask.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers.Topology.Results
{
    public class NtmIPAddressesResults : PollerResultBase
    {
        public Dictionary<string, Tuple<string, int?>> SubnetsAndIndexes { get; set; }

        public NtmIPAddressesResults()
        {
            SubnetsAndIndexes = new Dictionary<string, Tuple<string, int?>>();
        }
    }
}
