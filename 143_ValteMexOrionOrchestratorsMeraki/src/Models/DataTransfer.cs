/*
 * Sent and received transfer amounts held as decimals; the class states no unit.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class DataTransfer
	{
		public decimal Sent { get; set; }
		public decimal Recv { get; set; }
	}
}
