using System.Collections.Generic;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.ExternalSynchronizers
{
    /// <summary>
    /// Reads subnet data from IPAM; params arrays let callers pass zero, one or many subnet IDs.
    /// </summary>
    public interface IIpamGroupsProvider
    {
        /// <summary>
        /// Gets all ipam subnets definitions.
        /// </summary>
        IEnumerable<IpamSubnetDefinition> GetSubnetDefinitions(params int[] changedSubnetIds);

        /// <summary>
        /// Gets all changes that were made that were to subnets with the specified id.
        /// This method uses subnet.id from SWIS.
        /// </summary>
        IEnumerable<IpamSubnetChange> GetSubnetChanges(params int[] changedSubnetIds);

        /// <summary>
        /// Gets subnets definitions for subnet that is specified with subnetId.
        /// Managed subnets will be returned.
        /// </summary>
        IEnumerable<IpamSubnetDefinition> GetSubnetDefinitionsForImport(int subnetId);

        /// <summary>
        /// Returns the name of the subnet identified by the specified ID.<br/>
        /// If the subnet with the given ID does not exist, then <see langword="null"/> is returned.
        /// </summary>
        string GetSubnetName(int subnetId);
    }
}
