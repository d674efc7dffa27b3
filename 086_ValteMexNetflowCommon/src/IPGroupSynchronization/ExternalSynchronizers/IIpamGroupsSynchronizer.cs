namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
    public interface IIpamGroupsSynchronizer
    {
        /// <summary>
        /// Synchronizes the listed subnets and reports success as a boolean; params allows an empty
        /// list.
        /// </summary>
        bool Synchronize(params int[] changedSubnetIds);

        /// <summary>
        /// Synchronizes new group and app ignoring the backoff period.
        /// </summary>
        /// <param name="subnetId">Subnet ID of <see cref="ValteMex.IPAM.WebCore.Models.SubnetType"/></param>
        /// <returns></returns>
        bool SynchronizeNew(int subnetId);
    }
}
