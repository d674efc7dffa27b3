/*
 * One forwarding entry with its port, MAC, status and optional VLAN.
 */
namespace ValteMex.NTM.Topology.Calculation.Models
{
	internal class BridgeEntry
	{
		public int Port { get; set; }
		public string MacAddress { get; set; }
		public int Status { get; set; }
		public int? VlanId { get; set; }

		/// <summary>
		/// Accepts only a positive Status other than 2: 1 and 3 pass, while 0, 2 and negatives
		/// fail.
		/// </summary>
		public bool IsValid()
		{
			return Status > 0 && Status != 2;
		}
	}
}
