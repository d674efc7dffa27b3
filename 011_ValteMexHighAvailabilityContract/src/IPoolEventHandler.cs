/*
 * Callback contract for pool events: failover from one member to another, members added, removed
 * or started, status changes with the previous status, and HA being enabled or disabled.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    public interface IPoolEventHandler
    {
        void OnFailoverStarted(PoolInfo pool, PoolMember oldMember, PoolMember newMember);
        void OnPoolMemberRemovedFromPool(PoolMember member);
        void OnPoolMemberAddedToPool(PoolMember member);
        void OnPoolMemberStarted(PoolMember member);

        //operational events
        void OnPoolMemberStatusChanged(PoolMember member, PoolMemberStatusEnum previousStatus);
        void OnPoolHAEnabled(PoolMember member);
        void OnPoolHADisabled(PoolMember member);
    }
}
