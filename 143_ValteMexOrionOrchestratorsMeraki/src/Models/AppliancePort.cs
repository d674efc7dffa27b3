/*
 * Describes one appliance port: its number, VLAN, type and whether it is enabled.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class AppliancePort
	{
		public int Number { get; set; }
		public int Vlan { get; set; }
		public string Type { get; set; }
		public bool Enabled { get; set; }
	}
}
