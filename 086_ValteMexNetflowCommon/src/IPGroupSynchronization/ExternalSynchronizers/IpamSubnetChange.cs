namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
	public class IpamSubnetChange
	{
		/// <summary>
		/// Null when the subnet is not linked to any NetFlow group.
		/// </summary>
		public int? NetflowIPGroupId { get; internal set; }

		public string Name { get; internal set; } // might be null in case subnet is deleted
	}
}
