/*
 * Describes one address to poll, with the list of poller type and settings pairs to run against
 * it, its object type, SNMP version and optional node and credential ids.
 */
using System;
using System.Collections.Generic;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers
{
    public class RemoteTarget
    {
        public RemoteTarget(string address)
        {
            // A new target starts as ICMP with no SNMP version and an empty poller list.
            Address = address;
            PollerPairs = new List<Tuple<string, PollerSettingsBase>>();
            Type = NetObjectType.ICMP;
            SnmpVersion = SNMPVersion.None;
        }

        public int? NodeId { get; set; }

        public string Address { get; set; }
        public List<Tuple<string, PollerSettingsBase>> PollerPairs { get; set; }
        public NetObjectType Type { get; set; }
        public SNMPVersion SnmpVersion { get; set; }
        public int? CredentialId { get; set; }
    }
}
