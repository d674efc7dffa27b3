/*
 * Extends FacilityInstance with the pool member and pool a resource is placed on and the status it
 * should have, versioning the member id and preferred status with revision counters. Setters raise
 * a revision only when the value really changes. The SetX methods then overwrite the revision with
 * a supplied one, so the stored revision ends equal to the one given. Reassign moves the resource
 * to another member under the lock GetLock returns and resets its runtime status.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    [KnownType(typeof (LocalResourceInstance))]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Resource")]
    [Serializable]
    public class ResourceInstance : FacilityInstance
    {
        /// <summary>
        /// Common Property for versioning of PoolMemberId.
        /// </summary>
        [DataMember]
        public ulong PoolMemberIdRevision { get; internal set; }

        /// <summary>
        /// The field carries the wire name PoolMemberId while the property is excluded, so
        /// deserialization writes the field directly and bypasses the revision bump.
        /// </summary>
        [DataMember(Name = "PoolMemberId")]
        private int? _poolMemberId;

        [IgnoreDataMember]
        public override int? PoolMemberId
        {
            get => _poolMemberId;
            set
            {
                if (Equals(_poolMemberId, value))
                {
                    return;
                }
                _poolMemberId = value;
                PoolMemberIdRevision++;
            }
        }
        
        /// <summary>
        /// Id of the pool of where the resource has been registered on.
        /// </summary>
        [DataMember]
        public virtual int? PoolId { get; set; }

        /// <summary>
        /// It has no DataMember, so the data contract serializer does not carry it, yet Equals
        /// still compares it.
        /// </summary>
        public ActionExecutionParameters ActionExecutionParameters { get; set; }

        [DataMember(Name = "PreferredStatus")]
        private FacilityStatusEnum _preferredStatus;

        /// <summary>
        /// Preferred status of the resource on the poolmember.
        /// </summary>
        /// <example>
        /// <value>Up,Standby, etc.</value>
        /// </example>
        public virtual FacilityStatusEnum PreferredStatus
        {
            get => _preferredStatus;
            set
            {
                if (Equals(_preferredStatus, value))
                {
                    return;
                }
                _preferredStatus = value;
                PreferredStatusRevision++;
            }
        }

        /// <summary>
        /// Common Property for versioning of PreferredStatus.
        /// </summary>
        [DataMember]
        public ulong PreferredStatusRevision { get; internal set; }

        public virtual void SetPreferredStatus(FacilityStatusEnum preferredStatus, ulong preferredStatusRevision)
        {
            // Example: at revision 4, a new status with supplied revision 10 first bumps the
            // revision to 5 through the setter, then ends at 10.
            PreferredStatus = preferredStatus;
            PreferredStatusRevision=preferredStatusRevision;
        }

        public virtual void SetPoolMemberId(int? poolMmeberId, ulong poolMemberIdRevision)
        {
            PoolMemberId=poolMmeberId;
            PoolMemberIdRevision=poolMemberIdRevision;
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }
            if (!(obj is ResourceInstance resInstance))
            {
                return false;
            }
            // This runs only after base.Equals agrees; ActionExecutionParameters match when both
            // are null, the same object, or equal by their own Equals.
            return PoolId == resInstance.PoolId
                   && PoolMemberId == resInstance.PoolMemberId
                   && PreferredStatus == resInstance.PreferredStatus
                   && PreferredStatusRevision == resInstance.PreferredStatusRevision
                   && (ReferenceEquals(ActionExecutionParameters, resInstance.ActionExecutionParameters) ||
                       (ActionExecutionParameters != null && ActionExecutionParameters.Equals(resInstance.ActionExecutionParameters)));
        }

        public override int GetHashCode()
        {
            // The hash comes from the base alone, which keeps equal instances hashing alike since
            // they must first pass base.Equals.
            return base.GetHashCode();
        }

        protected override string StatusInfo => base.StatusInfo + $", PrefferedStatus: {PreferredStatus}/Rev:{PreferredStatusRevision}";

        protected override string PoolMemberIdInfo => base.PoolMemberIdInfo + $"/Rev:{PoolMemberIdRevision}, PoolId: {PoolId}";

        public new ResourceConfig Config
        {
            // This hides the base Config; reads yield null when the stored config is not a
            // ResourceConfig.
            get => base.Config as ResourceConfig;
            set => base.Config = value;
        }

        public void Reassign(PoolMember poolMember)
        {
            lock (GetLock())
            {
                // A null member keeps the current PoolId but clears PoolMemberId; PreferredStatus
                // becomes Up and CurrentStatus Unknown, and the member id and preferred status
                // revisions rise only where those values change.
                PoolId = poolMember != null ? poolMember.PoolId : PoolId;
                PoolMemberId = poolMember?.MemberId;
                PreferredStatus = FacilityStatusEnum.Up;
                CurrentStatus = FacilityStatusEnum.Unknown;
                CurrentStatusMessage = string.Empty;
            }
        }
    }
}
