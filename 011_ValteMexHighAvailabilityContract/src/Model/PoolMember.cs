using System;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    /// <summary>
    /// Data-contract model of one pool member. Equality compares most state fields, but the hash
    /// code uses only MemberId.
    /// </summary>
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
    [Serializable]
    public class PoolMember
    {        
        /// <summary>
        ///     PoolMember Constructor
        /// </summary>
        /// <exception cref="ArgumentNullException">If poolMemberInfo is null.</exception>
        public PoolMember(PoolMemberInfo poolMemberInfo)
        {
            if (poolMemberInfo == null)
            {
                throw new ArgumentNullException(nameof(poolMemberInfo));
            }
            // Goes through the MemberInfo setter, which also rejects null. DateTime.MinValue is
            // earlier than any real heartbeat time.
            MemberInfo=poolMemberInfo;
            LastHeartBeatTimestamp = DateTime.MinValue;
        }
        
        /// <summary>
        ///     MemberID of the poolmember.
        /// </summary>
        /// <example>
        ///      12
        /// </example>
        [DataMember]
        public int MemberId { get; set; }

        private PoolMemberInfo _memberInfo;
        [DataMember]
        public PoolMemberInfo MemberInfo
        {
            get => _memberInfo;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }
                _memberInfo = value;
            }
        }

        [DataMember]
        public int Priority { get; set; } = 1;

        [DataMember]
        public int ElectionPriority { get; set; }

        [DataMember]
        public ulong HeartBeat { get; set; }

        /// <summary>
        /// LastHeartBeat has no DataMember, so it is never serialized; only HeartBeat travels with
        /// the member.
        /// </summary>
        public ulong LastHeartBeat { get; set; }

        /// <summary>
        /// The DataMember sits on the field, so deserialization writes _poolId directly and leaves
        /// PoolIdRevision untouched.
        /// </summary>
        [DataMember]
        private int? _poolId;
        /// <summary>
        /// Pool Id of the PoolMember.
        /// </summary>
        public int? PoolId
        {
            get => _poolId;
            set
            {
                // Assigning the current value does not bump the revision. Each real change adds
                // exactly one to PoolIdRevision.
                if (Equals(_poolId, value))
                {
                    return;
                }
                _poolId = value;
                PoolIdRevision++;
            }
        }



        /// <summary>
        /// Starts as Down. Unlike PoolId or ReasonOfFail, Status changes are not counted by any
        /// revision.
        /// </summary>
        private PoolMemberStatusEnum _status = PoolMemberStatusEnum.Down;
        [DataMember]
        public PoolMemberStatusEnum Status
        {
            get => _status;
            set
            {
                _status = value;
            }
        }

        /// <example>
        ///     "Version mismatch. Package manager has Version 2023.2.0.0 while master has 2023.1.0.0."
        /// </example>
        [DataMember]
        private string _statusMessage;
        /// <summary>
        /// Status (Reason) for the poolmember. It provides the info about the status of the given pool member.
        /// Used to store the error message for invalid request in case actions.
        /// </summary>
        public string StatusMessage
        {
            get => _statusMessage;
            private set => _statusMessage = value;
        }
        
        /// <summary>
        /// Reason of failure of the pool member.
        /// </summary>
        [DataMember]
        private ReasonOfPoolMemberFail? _reasonOfFail;
        /// <summary>
        /// The private setter means only SetReasonOfFail changes this value, bumping the revision
        /// when it differs.
        /// </summary>
        public ReasonOfPoolMemberFail? ReasonOfFail
        {
            get => _reasonOfFail;
            private set
            {
                if (Equals(_reasonOfFail, value))
                {
                    return;
                }
                _reasonOfFail = value;
                ReasonOfFailRevision++;
            }
        }

        /// <summary>
        /// Common Property for versioning of ReasonOfFail
        /// </summary>
        [DataMember]
        private ulong _reasonOfFailRevision;
        /// <summary>
        /// Setting this directly does not touch the reason itself. SetReasonOfFail uses it to
        /// impose a revision.
        /// </summary>
        public ulong ReasonOfFailRevision
        {
            get => _reasonOfFailRevision;
            set => _reasonOfFailRevision=value;
        }

        /// <summary>
        /// This method is used to set the inputted status for the current node.
        /// </summary>
        /// <param name="status"> The status of the node like PreferredMaster or Disabled etc. </param>
        /// <param name="statusMessage"> Stores where the previous method call was made from and why was it called. This helps in debugging if anything goes wrong. </param>
        /// <param name="reasonOfFail"> This gives the reason of the failure of the inputted status. The Reason is represented by an enum.</param>
        /// <param name="reasonOfFailRevision"> Used to give a specific revision number; if not given, the revision is not overwritten.</param>
        public void SetStatus(PoolMemberStatusEnum status,string statusMessage, ReasonOfPoolMemberFail? reasonOfFail, ulong? reasonOfFailRevision = null)
        {
            Status = status;
            SetReasonOfFail(statusMessage, reasonOfFail, reasonOfFailRevision);
        }

        /// <summary>
        /// Order matters. The ReasonOfFail setter bumps the revision first, and then an explicit
        /// revision overwrites it. Example: revision 4 and a changed reason give 5, but passing 9
        /// leaves 9. StatusMessage is always replaced, even by null.
        /// </summary>
        public void SetReasonOfFail(string statusMessage, ReasonOfPoolMemberFail? reasonOfFail,ulong? reasonOfFailRevision = null)
        {
            StatusMessage = statusMessage;
            ReasonOfFail = reasonOfFail;
            if (reasonOfFailRevision != null)
            {
                ReasonOfFailRevision = reasonOfFailRevision.Value;
            }
        }

        /// <summary>
        /// Updates the status of pool member to Up.
        /// </summary>
        public void SetStatusUp()
        {
            // Clears both message and reason. Clearing a non-null reason bumps
            // ReasonOfFailRevision.
            SetStatus(PoolMemberStatusEnum.Up, null, null);
        }
        
        [DataMember]
        private PoolMemberStatusEnum? _preferredStatus;
        public PoolMemberStatusEnum? PreferredStatus
        {
            get => _preferredStatus;
            private set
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

       
        [DataMember]
        public DateTime PreferredStatusTimestamp { get; private set; } = DateTime.UtcNow;

        [DataMember]
        public ulong PoolIdRevision { get; internal set; }
        
        /// <summary>
        /// Not a DataMember, so it is not serialized; a receiver keeps its own value.
        /// </summary>
        public DateTime LastHeartBeatTimestamp { get; set; }
        public string SupportFriendlyId => $"{MemberInfo?.HostName}-{MemberId}-{MemberInfo?.MemberType}";
        public string UserFriendlyId => $"{MemberInfo?.HostName}";

        public override string ToString()
        {
            return
                $"{SupportFriendlyId}, Status: {Status}, PreferredStatus: {PreferredStatus}/Rev:{PreferredStatusRevision}/Timestamp:{PreferredStatusTimestamp}, ReasonOfFail: {ReasonOfFail}/Rev:{ReasonOfFailRevision}, StatusMessage: '{StatusMessage}' " +
                $"Heartbeat: {HeartBeat}, LastHeartbeatTimeStamp: {LastHeartBeatTimestamp}, LastHeartBeat:{LastHeartBeat} PoolId: {PoolId}/Rev:{PoolIdRevision}, " +
                $"Priority: {Priority}, ElectionPriority: {ElectionPriority},  MemberInfo: {MemberInfo}";
        }

        /// <summary>
        /// Goes through the property, so the revision bumps only if the status actually changes.
        /// The timestamp is always overwritten.
        /// </summary>
        public void SetPreferredStatus(PoolMemberStatusEnum? preferredStatus, DateTime preferredStatusTimeStamp)
        {
            PreferredStatus = preferredStatus;
            PreferredStatusTimestamp = preferredStatusTimeStamp;
        }
        
        /// <summary>
        /// Writes the field directly so no automatic bump happens; the stored revision is exactly
        /// the one passed in.
        /// </summary>
        public void SetPreferredStatus(PoolMemberStatusEnum? preferredStatus, DateTime preferredStatusTimeStamp, ulong preferredStatusRevision)
        {
            _preferredStatus = preferredStatus;
            PreferredStatusTimestamp = preferredStatusTimeStamp;
            PreferredStatusRevision = preferredStatusRevision;
        }

        /// <summary>
        /// Bypasses the PoolId setter, so PoolIdRevision ends up equal to poolIdRevision with no
        /// extra increment.
        /// </summary>
        public void SetPoolId(int? poolId, ulong poolIdRevision)
        {
            _poolId = poolId;
            PoolIdRevision = poolIdRevision;
        }

        /// <summary>
        /// Consistent with Equals, which requires equal MemberId.
        /// </summary>
        public override int GetHashCode()
        {
            return MemberId;
        }
        /// <summary>
        /// LastHeartBeat, LastHeartBeatTimestamp, PreferredStatusTimestamp and ReasonOfFailRevision
        /// are not compared. HeartBeat is, so two copies differing only in heartbeat are unequal.
        /// </summary>
        private bool Equals(PoolMember other)
        {
            return Equals(_memberInfo, other._memberInfo)
                   && _poolId == other._poolId
                   && _status == other._status
                   && _preferredStatus == other._preferredStatus
                   && MemberId == other.MemberId
                   && ElectionPriority == other.ElectionPriority
                   && Priority == other.Priority
                   && PreferredStatusRevision == other.PreferredStatusRevision
                   && HeartBeat == other.HeartBeat
                   && PoolIdRevision == other.PoolIdRevision
                   && ReasonOfFail == other.ReasonOfFail
                   && StatusMessage == other.StatusMessage;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requires the exact same runtime type, so a derived instance never equals a base one.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PoolMember)obj);
        }
    }
}
