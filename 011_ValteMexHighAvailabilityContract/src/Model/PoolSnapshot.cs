/*
 * Captures a whole pool at one moment: its info, members keyed by member id, resource and facility
 * instances keyed by string, global settings, owner and timestamp. The constructor creates the
 * dictionaries and Clear empties them in place, while ClonePoolSnapshot builds a new snapshot from
 * each part's Clone. Derived values such as PoolMaster, PoolId and ShouldPerformHighAvailability
 * are read from the stored parts on demand. ToString assembles a multi-line dump sorted for stable
 * reading. Equality compares every stored part, the dictionaries by key/value pairs, and requires
 * the same runtime type.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace ValteMex.HighAvailability.Contract.Model
{
    [DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Internal")]
    [Serializable]
    public class PoolSnapshot
    {
        /// <summary>
        /// Timestamp of the PoolSnapshot.
        /// </summary>
        [DataMember]
        public DateTime PoolSnapshotTimestamp { get; set; }

        /// <summary>
        /// Owner HostName.
        /// </summary>
        [DataMember]
        public virtual string Owner { get; set; }

        /// <summary>
        /// Information about the Pool.
        /// </summary>
        [DataMember]
        public PoolInfo PoolInfo { get; set; }

        /// <summary>
        /// Dictionary of PoolMembers.
        /// </summary>
        [DataMember]
        public ConcurrentDictionary<int, PoolMember> PoolMembers { get; set; }

        /// <summary>
        /// Dictionary of Resource Instances.
        /// </summary>
        [DataMember]
        public ConcurrentDictionary<string, ResourceInstance> ResourceInstances { get; set; }

        /// <summary>
        /// Dictionary of facilityinstances.
        /// </summary>
        [DataMember]
        public ConcurrentDictionary<string, FacilityInstance> FacilityInstances { get; set; }

        /// <summary>
        /// Instance of globalsetting.
        /// </summary>
        [DataMember]
        public GlobalSettings GlobalSettings { get; set; }

        /// <summary>
        /// PoolMaster PoolMember
        /// </summary>
        public PoolMember PoolMaster
        {
            get
            {
                // Resolves PoolInfo.PoolMasterId against PoolMembers; the result is null when
                // there is no PoolInfo, no master id, or no member under that id.
                var masterId = PoolInfo?.PoolMasterId;
                return masterId.HasValue && PoolMembers.TryGetValue(masterId.Value, out var masterMember) ? masterMember : null;
            }
        }

        /// <summary>
        /// PoolId
        /// </summary>
        public int? PoolId => PoolInfo?.PoolId;

        /// <summary>
        /// Constructor to initialize instance of PoolSnapshot class.
        /// </summary>
        public PoolSnapshot()
        {
            PoolMembers = new ConcurrentDictionary<int, PoolMember>();
            ResourceInstances = new ConcurrentDictionary<string, ResourceInstance>();
            FacilityInstances = new ConcurrentDictionary<string, FacilityInstance>();
        }

        /// <summary>
        /// Members are sorted by host name and each goes on its own line indented by two spaces, so
        /// the dump reads the same whatever the dictionary's internal order.
        /// </summary>
        private string PoolMembersInfo => "  " + (PoolMembers == null ? string.Empty : string.Join("", PoolMembers.Values.OrderBy(m => m.MemberInfo.HostName).Select(m => $"\r\n  {m}")));

        /// <summary>
        /// Resourceinstance information of the poolsnapshot.
        /// </summary>
        protected virtual string ResourcesInfo
        {
            get
            {
                if (ResourceInstances != null)
                {
                    // Sorted by PoolMemberId then RefId; instances with a null PoolMemberId come
                    // first, because nullable ints place null below any value.
                    return string.Join("", ResourceInstances.Values.OrderBy(x => x.PoolMemberId).ThenBy(x => x.RefId).Select(i => $"\r\n  {i}"));
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Facility information of the poolsnapshot
        /// </summary>
        protected virtual string FacilitiesInfo
        {
            get
            {
                if (FacilityInstances != null)
                {
                    return string.Join("", FacilityInstances.Values.OrderBy(x => x.PoolMemberId).ThenBy(x => x.RefId).Select(i => $"\r\n  {i}"));
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// To get the information of the poolsnapshot.
        /// </summary>
        public override string ToString()
        {
            return $"Owner: {Owner}\r\nTimestamp:{PoolSnapshotTimestamp}\r\nPoolMaster: {PoolMaster?.SupportFriendlyId}\r\nPoolInfo: {PoolInfo}\r\nPoolMembers:{PoolMembersInfo}\r\nResources:{ResourcesInfo}\r\nFacilities:{FacilitiesInfo}\r\nGlobalSettings:\r\n  {GlobalSettings}";
        }

        /// <summary>
        /// Set to true if Ha feature is enabled.
        /// </summary>
        public bool ShouldPerformHighAvailability
        {
            get
            {
                if (PoolInfo != null)
                {
                    // High availability runs only when PoolInfo is present; a missing pool
                    // configuration or missing global settings counts as enabled. Example:
                    // PoolInfo set, PoolConfiguration null and
                    // GlobalSettings.IsHighAvailabilityEnabled false gives false.
                    if (PoolInfo.PoolConfiguration == null || PoolInfo.PoolConfiguration.IsEnabled)
                    {
                        return GlobalSettings == null || GlobalSettings.IsHighAvailabilityEnabled;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Used to create clone of the pool snapshot.
        /// </summary>
        public virtual PoolSnapshot ClonePoolSnapshot()
        {
            // Each part is replaced by the result of its own Clone call, so the depth of the copy
            // depends on those methods; a null PoolInfo or GlobalSettings stays null, and the
            // timestamp and owner are copied across.
            return new PoolSnapshot
            {
                PoolSnapshotTimestamp = PoolSnapshotTimestamp,
                Owner = Owner,
                PoolInfo = PoolInfo?.Clone(),
                FacilityInstances = FacilityInstances.Clone(),
                ResourceInstances = ResourceInstances.Clone(),
                PoolMembers = PoolMembers.Clone(),
                GlobalSettings = GlobalSettings?.Clone()
            };
        }

        /// <summary>
        /// Clears the poolsnapshot and resets the global settings to their defaults.
        /// </summary>
        public virtual void Clear()
        {
            // The dictionaries are emptied in place rather than replaced, so code holding a
            // reference to them sees them empty; Owner and PoolSnapshotTimestamp keep their
            // values.
            PoolInfo = null;
            PoolMembers.Clear();
            ResourceInstances.Clear();
            FacilityInstances.Clear();
            // GlobalSettings gets a freshly constructed instance rather than null.
            GlobalSettings = new GlobalSettings();
        }

        protected bool Equals(PoolSnapshot other)
        {
            // The timestamp takes part here, so two snapshots with identical contents taken at
            // different times are unequal.
            return string.Equals(Owner, other.Owner)
                   && Equals(PoolInfo, other.PoolInfo)
                   && Equals(PoolSnapshotTimestamp, other.PoolSnapshotTimestamp)
                   && DictionaryEquals(PoolMembers, other.PoolMembers)
                   && DictionaryEquals(ResourceInstances, other.ResourceInstances)
                   && DictionaryEquals(FacilityInstances, other.FacilityInstances)
                   && Equals(GlobalSettings, other.GlobalSettings);
        }

        
        private static bool DictionaryEquals<TKey, TValue>(IDictionary<TKey, TValue> x, IDictionary<TKey, TValue> y)
        {
            // Two null dictionaries are equal, and a null one never equals a non-null one.
            if (y == null)
            {
                return x == null;
            }

            if (x == null)
            {
                return false;
            }

            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // Except compares whole KeyValuePair entries, so both key and value must match; the
            // equal-count check rules out y holding extra entries, e.g. {1:a} against {1:a, 2:b}
            // fails on count.
            return x.Count == y.Count && !x.Except(y).Any();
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
            // The exact runtime type must match, so a derived snapshot never equals a plain
            // PoolSnapshot.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PoolSnapshot) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Owner != null ? Owner.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (PoolInfo != null ? PoolInfo.GetHashCode() : 0);
                // Dictionary counts stand in for their contents, which keeps the hash consistent
                // with DictionaryEquals without walking every entry; the timestamp is left out
                // here even though Equals checks it.
                hashCode = (hashCode * 397) ^ (PoolMembers != null ? PoolMembers.Count : 0);
                hashCode = (hashCode * 397) ^ (ResourceInstances != null ? ResourceInstances.Count : 0);
                hashCode = (hashCode * 397) ^ (FacilityInstances != null ? FacilityInstances.Count : 0);
                hashCode = (hashCode * 397) ^ (GlobalSettings != null ? GlobalSettings.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
