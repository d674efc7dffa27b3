/*
 * Port and MAC entry whose IsValid accepts only a positive Status other than 2.
 */
namespace ValteMex.Orion.Core.Common.Models
{
	public class BridgeEntry
	{
		public int Port { get; set; }
		public string MacAddress { get; set; }
		public int Status { get; set; }
		public int? VlanId { get; set; }
		public bool IsValid()
		{
			return Status > 0 && Status != 2;
		}
	}
}
