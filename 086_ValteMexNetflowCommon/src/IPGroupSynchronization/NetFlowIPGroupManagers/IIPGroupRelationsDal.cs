using System;

namespace ValteMex.Netflow.Common.IPGroupSynchronization.NetFlowIPGroupManagers
{
    /// <summary>
    /// Configuration for relations between IPAM subnets and NetFlow.
    /// One relation is between <see cref="WebLibrary.StringClasses.IPGroupsRelation.NetFlowIpGroupId"/> and <see cref="WebLibrary.StringClasses.IPGroupsRelation.ExternalIpGroupId"/>.
    /// </summary>
    public interface IIPGroupRelationsDal
    {
        /// <summary>
        /// Creates a relation between netFlow IP Group and external IP group.
        /// Null externalIPGroupID equals clearing the relation
        /// </summary>
        IPGroupsRelation CreateRelation(Nullable<int> ntaIpGroupId, int externalIpGroupId);

        /// <summary>
        /// Deletes the relation
        /// </summary>
        void DeleteRelation(int relationId);

        /// <summary>
        /// Updates a relation [newNetFlowIPGroupID ---- externalIPGroupID]. Null newNetFlowIpGroupId equals clearing the relation
        /// </summary>
        void UpdateRelation(int relationId, Nullable<int> newNetFlowIpGroupId);
    
        /// <summary>
        /// Returns all relations.
        /// </summary>
        IPGroupsRelation[] GetRelations();

        /// <summary>
        /// Returns a relation for the specified id
        /// </summary>
        IPGroupsRelation GetRelation(int relationId);
    }
}
