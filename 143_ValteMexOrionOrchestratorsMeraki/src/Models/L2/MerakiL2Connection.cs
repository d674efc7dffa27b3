/*
 * Maps port keys to their CDP/LLDP Endpoint data, alongside the source MAC of the reporting
 * device.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models.L2
{
	public class MerakiL2Connection
	{
		public Dictionary<string, Endpoint> Ports { get; set; }
		public string SourceMac { get; set; }
	}
}
