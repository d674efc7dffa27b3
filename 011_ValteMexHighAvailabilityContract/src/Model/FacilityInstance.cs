/*
 * Tracks the live status of one facility on a pool member together with its configuration.
 * Changing CurrentStatus through its setter raises CurrentStatusRevision, while SetCurrentStatus
 * lets a caller impose a known revision. Equality covers identity, status, revision and config,
 * and GetLock hands out a per-instance lock object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace ValteMex.HighAvailability.Contract.Model
{
    /// <summary>
    /// This class represents facility instances.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Resource")]
    [KnownType(typeof(ResourceInstance))]
    public class FacilityInstance
    {
        [DataMember(Name = "CurrentStatus")] // for serialization
        private FacilityStatusEnum _currentStatus;

        public virtual FacilityStatusEnum CurrentStatus
        {
            get { return _currentStatus; }

            set
            {
                // Only a real change raises the revision; assigning the current status again does
                // nothing.
                if (Equals(_currentStatus, value))
                {
                    return;
                }

                _currentStatus = value;
                CurrentStatusRevision++;
            }
        }

        [DataMember]
        public virtual int? PoolMemberId { get; set; }

        [DataMember]
        public string RefId { get; set; }

        [DataMember]
        public string CurrentStatusMessage { get; set; }

        [DataMember]
        public ulong CurrentStatusRevision { get; internal set; }

        [DataMember]
        public FacilityConfig Config { get; set; }

        [DataMember]
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Reads the revision from Config and yields 0 when there is no Config.
        /// </summary>
        public ulong ConfigRevision => Config?.ConfigRevision ?? 0;

        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison")]
        public override bool Equals(object obj)
        {
            var instance = obj as FacilityInstance;
            if (instance == null)
            {
                return false;
            }
            // CurrentStatusMessage and IsInvalid are not compared, so instances differing only in
            // those are equal.
            return PoolMemberId == instance.PoolMemberId
                   && string.Equals(RefId, instance.RefId) // use .Equals() instead of '==' for string
                   && CurrentStatus == instance.CurrentStatus
                   && CurrentStatusRevision == instance.CurrentStatusRevision
                   && (ReferenceEquals(Config, instance.Config) || (Config != null && Config.Equals(instance.Config)));
        }

        public override int GetHashCode()
        {
            return RefId == null ? 0 : RefId.GetHashCode();
        }

        public override String ToString()
        {
            // Parts are printed in the order RefId, status, IsInvalid, PoolMemberId, config,
            // following the placeholder indexes.
            return StringExtensions.SafeFormat("{0}, {1}, {4}, {2}, {3}", RefId, StatusInfo, PoolMemberIdInfo, ConfigInfo, IsInvalidInfo);
        }

        protected string IsInvalidInfo => StringExtensions.SafeFormat("{0}: {1}", nameof(IsInvalid), IsInvalid);

        protected virtual string PoolMemberIdInfo => StringExtensions.SafeFormat("PoolMemberId: {0}", PoolMemberId);

        protected virtual string StatusInfo => StringExtensions.SafeFormat("CurrentStatus: {0}/Rev:{1}", CurrentStatus, CurrentStatusRevision);

        protected virtual string ConfigInfo =>
            StringExtensions.SafeFormat("Disabled: {0}, ConfigRevision: {1}, Config: {2}", Config?.Disabled, Config?.ConfigRevision, Config);

        public virtual string UserFriendlyId => RefId;

        /// <summary>
        /// The setter may raise the revision first, but the supplied value then overwrites it;
        /// example: status Up at revision 4, SetCurrentStatus(Warning, 9) ends at Warning with
        /// revision 9.
        /// </summary>
        public void SetCurrentStatus(FacilityStatusEnum status, ulong statusRevision)
        {
            CurrentStatus = status;
            CurrentStatusRevision = statusRevision;
        }

        /// <summary>
        /// Not a data member, so the data-contract serializer does not carry it, and because that
        /// serializer skips constructors and field initializers, the hook below recreates it before
        /// members are read.
        /// </summary>
        private object _locker = new object();

        [OnDeserializing]
        private void InitLockerOnDeserializing(StreamingContext context)
        {
            _locker = new object();
        }

        public object GetLock()
        {
            return _locker;
        }
    }
}
