/*
 * One IPAM subnet as an address plus CIDR prefix, and the NetFlow group it belongs to.
 */
namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
	public class IpamSubnetDefinition
	{
		public int? NetflowIPGroupId { get; set; }

		public string Address { get; internal set; }

		public short Cidr { get; internal set; }
		
	}
}
