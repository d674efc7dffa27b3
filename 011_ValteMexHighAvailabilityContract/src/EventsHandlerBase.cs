/*
 * Gives one base type for both instance-status and pool-event handlers, with every callback an
 * empty virtual method, so a subclass overrides only the events it reacts to and ignores the rest.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    abstract public class EventsHandlerBase : IInstanceEventsHandler<FacilityInstance>, IInstanceEventsHandler<ResourceInstance>, IPoolEventHandler
    {
        #region IInstanceEventsHandler implementation

        virtual public void OnStatusChanged(FacilityInstance facilityInstance, FacilityStatusEnum previousStatus)
        {

        }

        /// <summary>
        /// Resource instances report their previous status with the same FacilityStatusEnum that
        /// facility instances use.
        /// </summary>
        virtual public void OnStatusChanged(ResourceInstance resourceInstance, FacilityStatusEnum previousStatus)
        { 

        }

        #endregion

        #region IPoolEventHandler implementation
        /// <summary>
        /// Receives the pool together with both members involved in the failover.
        /// </summary>
        virtual public void OnFailoverStarted(PoolInfo pool, PoolMember oldMember, PoolMember newMember)
        {
            
        }

        virtual public void OnPoolMemberRemovedFromPool(PoolMember member)
        {
            
        }

        virtual public void OnPoolMemberAddedToPool(PoolMember member)
        {
            
        }

        virtual public void OnPoolMemberStarted(PoolMember member)
        {
            
        }


        virtual public void OnPoolMemberStatusChanged(PoolMember member, PoolMemberStatusEnum previousStatus)
        {
            
        }

        virtual public void OnPoolHAEnabled(PoolMember member)
        { }

        virtual public void OnPoolHADisabled(PoolMember member)
        {
        }

        #endregion
    }
}
