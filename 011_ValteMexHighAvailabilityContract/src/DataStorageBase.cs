using System;
using System.Collections.Generic;
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class DataStorageBase
    {
        abstract public DateTime GetDateTimeUtcNow();

        abstract public GlobalSettings GetGlobalSettings();
        abstract public PoolInfo GetPoolInfo(int poolId);
        abstract public void SetPoolMaster(int poolId, int poolMemberId, DateTime? timestamp);
        abstract public void SetPoolCurrentStatus(int poolId, PoolStatus poolStatus, DateTime? timestamp);
        abstract public PoolMember GetPoolMember(PoolMemberInfo poolMemberInfo);
        abstract public PoolMember GetPoolMember(string hostName);
        abstract public PoolMember EnsurePoolMember(PoolMember poolMember);
        abstract public void UpdatePoolMemberInfo(int memberId, PoolMemberInfo newMemberInfo);
        /// <summary>
        /// Updates PoolMembers' CurrentMemberStatus and StatusTimestamp
        /// </summary>
        /// <param name="poolMembers">
        /// Uses PoolMember.Id as key.
        /// Only CurrentMemberStatus and StatusTimestamp are updated, other members are ignored.
        /// </param>
        abstract public void UpdatePoolMembersStatus(IEnumerable<PoolMember> poolMembers);
        /// <summary>
        /// Updated PoolMembers' PreferredMemberStatus and StatusTimestamp
        /// </summary>
        /// <param name="poolMembers">
        /// Uses PoolMember.Id as key.
        /// Only PreferredMemberStatus and StatusTimestamp are updated, other members are ignored.
        /// </param>
        abstract public void UpdatePoolMembersPreferredStatus(IEnumerable<PoolMember> poolMembers);
        /// <summary>
        /// Updated PoolMembers' Priority.
        /// </summary>
        /// <param name="poolMembers">
        /// Uses PoolMember.Id as key.
        /// Only Priority is updated, other members are ignored.
        /// </param>
        abstract public void UpdatePoolMembersPriority(IEnumerable<PoolMember> poolMembers);
        abstract public IEnumerable<PoolMember> GetAllPoolMembers(int poolId);
        abstract public void DeletePoolMember(int poolMemberId);
        
        abstract public IEnumerable<ResourceInstance> GetResourceInstancesForMember(int memberId);
        abstract public IEnumerable<ResourceInstance> GetResourceInstancesForPool(int poolId);
        abstract public void CreateResourceInstances(IEnumerable<ResourceInstance> resourceInstanceList);
        abstract public void UpdateResourceInstances(IEnumerable<ResourceInstance> resourceInstanceList);
        abstract public void UpdateResourceInstancesStatus(IEnumerable<ResourceInstance> resourceInstances);
        abstract public void DeleteResourceInstances(IEnumerable<ResourceInstance> resourceInstanceList);
        
        abstract public IEnumerable<FacilityInstance> GetFacilityInstancesForMember(int memberId);
        abstract public void CreateFacilityInstances(IEnumerable<FacilityInstance> facilityInstances);
        abstract public void UpdateFacilityInstancesStatus(IEnumerable<FacilityInstance> facilityInstances);
        abstract public void DeleteFacilityInstances(IEnumerable<FacilityInstance> facilityInstanceList);
        
        abstract public IEnumerable<Subscription> GetSubscriptions();

        protected DataStorageBase()
        {

        }
    }
}
