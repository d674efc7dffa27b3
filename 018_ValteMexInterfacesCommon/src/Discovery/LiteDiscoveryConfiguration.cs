/*
 * Settings bag handed to a discovery run: target IP address, SNMP port, timeout, version and
 * credentials, the SysObjectId string, a full-discovery flag and the names of enabled features. It
 * has no behaviour of its own, so every value is whatever the caller set.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Models.Credentials;
using SNMPVersion = ValteMex.Orion.Core.Models.Credentials.SNMPVersion;
using SnmpCredentials = ValteMex.Orion.Core.Models.Credentials.SnmpCredentials;

namespace ValteMex.Interfaces.Common.Discovery
{
	public class LiteDiscoveryConfiguration
	{
		public string IPAddress { get; set; }
		/// <summary>
		/// Unsigned, so a negative port cannot be stored here.
		/// </summary>
		public uint SNMPPort { get; set; }
		public int SNMPTimeout { get; set; }
		public SNMPVersion SNMPVersion { get; set; }
		public SnmpCredentials SNMPCredentials { get; set; }
		public string SysObjectId { get; set; }
		public bool DoFullDiscovery { get; set; }
		/// <summary>
		/// Null until assigned, since auto-properties default to null; the read-only type stops
		/// changes through this reference only.
		/// </summary>
		public IReadOnlyCollection<string> EnabledFeatures { get; set; }
	}
}
