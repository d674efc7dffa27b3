/*
 * Status snapshot of a device: name, addresses, status text, product type and WAN IPs.
 * LastReportedAt is nullable, so a missing report time stays null instead of becoming
 * DateTime.MinValue.
 */
using System;

namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class DeviceStatus : DeviceBase
	{
		public string Name { get; set; }
		public string Mac { get; set; }
		public string LanIp { get; set; }
		public string PublicIp { get; set; }
		public string Status { get; set; }
		public DateTime? LastReportedAt { get; set; }
		public string ProductType { get; set; }
		public string Wan1Ip { get; set; }
		public string Wan2Ip { get; set; }
	}
}
