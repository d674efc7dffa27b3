/*
 * Identifies a network by its string Id only.
 */
namespace ValteMex.Orion.Orchestrators.Meraki.Common.Models
{
	public class Network
	{
		public string Id { get; set; }
	}
}
