/*
 * Pairs an interface identifier with the number of connections counted for it.
 */
namespace ValteMex.Orion.Core.Common.Models
{
	public class InterfaceConnectionCount
	{
		public int InterfaceID { get; set; }

		public int ConnectionCount { get; set; }
	}
}
