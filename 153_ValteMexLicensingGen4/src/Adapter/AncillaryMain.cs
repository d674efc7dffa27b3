/*
 * Keeps a serializable record of store-wide and per-container values and wraps it in
 * change-tracking accessors. AncillaryMain holds store-wide fields plus Buckets keyed by a
 * container reference string, and each AncillaryBucket holds an Entries dictionary keyed by
 * license type with suffixes. MainAccessor.GetContainer hands out a BucketAccessor, and its
 * GetLicense hands out an EntryAccessor; missing dictionaries, buckets and entries are created on
 * first request. Most setters return early on an unchanged value; a real change, or a new bucket
 * or entry, goes through a shared callback to MainAccessor.OnPropertyChanged, which sets IsDirty.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Licensing.Gen4.Extensions;

namespace ValteMex.Licensing.Gen4.Adapter
{
    /// <summary>
    /// Every member is a nullable value or a reference, so a member missing from the serialized
    /// data comes back null; the accessors below create null collections on demand rather than
    /// assuming them.
    /// </summary>
    [DataContract]
    [KnownType(typeof(AncillaryEncData))]
    [KnownType(typeof(UserDetailsData))]
    [KnownType(typeof(AncillaryBucket))]
    public class AncillaryMain // Where we store DaysRemaining and cached record of expiry info
    {
        [DataMember]
        public DateTime? EarliestTamerDate { get; set; }

        [DataMember]
        public int? LicenseCheckFrequency { get; set; }

        [DataMember]
        public DateTime? LastAccessMarker { get; set; }

        [DataMember]
        public byte[] StoreHash { get; set; }

        [DataMember]
        public string DefaultSymmetricAlgorithm { get; set; }
        [DataMember]
        public AncillaryEncData SymmetricDetails { get; set; }

        [DataMember]
        public bool? OnlineCheckingDisabled { get; set; }

        [DataMember]
        public DateTime? LastContactInfoDate { get; set; }

        [DataMember]
        public UserDetailsData LastContactDetails { get; set; }

        [DataMember]
        public string MasterCustomerId { get; set; }

        [DataMember]
        public HardwareData Keys { get; set; }
        
        /// <summary>
        /// Keyed by LicenseContainerReference.AsString(); GetContainer creates the dictionary and
        /// any missing bucket, so it can be null on a record just read back.
        /// </summary>
        [DataMember]
        public Dictionary<string, AncillaryBucket> Buckets { get; set; }
    }

    /// <summary>
    /// Change-tracking view over one AncillaryBucket: it edits the bucket in place and reports each
    /// real change through the supplied callback, which GetContainer binds to
    /// MainAccessor.OnPropertyChanged.
    /// </summary>
    internal class BucketAccessor : IAncillaryContainerDetails
    {
        private readonly Action _setDirty;

        public AncillaryBucket Data { get; }

        /// <summary>
        /// The lock belongs to this accessor instance, and GetContainer builds a new accessor on
        /// each call, so it serializes ExpireEvals only among callers sharing the same instance.
        /// </summary>
        private readonly object _gate = new object();

        public BucketAccessor(AncillaryBucket data, Action setDirty)
        {
            Data = data;
            _setDirty = setDirty;
        }

        public DateTime? LastOnlineCheck
        {
            get { return Data.LastOnlineCheck; }
            set
            {
                // Static Equals treats null as equal to null and compares the boxed values, so
                // assigning the current value again never calls the dirty callback; the setters
                // below follow the same pattern.
                if (Equals(value, Data.LastOnlineCheck))
                    return;

                Data.LastOnlineCheck = value;
                _setDirty();
            }
        }

        public Version ProductVersion
        {
            get { return Data.ProductVersion; }
            set
            {
                if (Equals(value, Data.ProductVersion))
                    return;

                Data.ProductVersion = value;
                _setDirty();
            }
        }

        public DateTime? RtmDate
        {
            get { return Data.RtmDate; }
            set
            {
                if (Equals(value, Data.RtmDate))
                    return;

                Data.RtmDate = value;
                _setDirty();
            }
        }

        public int? LicenseTemplateId
        {
            get { return Data.LicenseTemplateId; }
            set
            {
                if (Equals(value, Data.LicenseTemplateId))
                    return;
                
                Data.LicenseTemplateId = value;
                _setDirty();
            }
        }

        public TelemetryLastKnownState? TelemetryState
        {
            get { return Data.TelemetryState; }
            set
            {
                if (Equals(value, Data.TelemetryState))
                    return;

                Data.TelemetryState = value;
                _setDirty();
            }
        }

        /// <summary>
        /// Sets DaysRemaining to 0 on the plain evaluation entry and on each entry whose key starts
        /// with the evaluation family prefix, and returns true in all cases. With Evaluation's byte
        /// value written as N, keys "N" and "N-Family7" are zeroed, while "N-AB", the form
        /// GetLicense builds for a temp key, matches neither.
        /// </summary>
        public bool ExpireEvals()
        {
            lock (_gate)
            {
                if (Data.Entries == null)
                    Data.Entries = new Dictionary<string, AncillaryEntry>();

                string licenseType;
                AncillaryEntry eval;
                // The plain evaluation entry is added if absent, which marks dirty before its
                // DaysRemaining is even set.
                if (!Data.Entries.TryGetValue(licenseType = ((byte) LicenseType.Evaluation).ToString(), out eval))
                {
                    Data.Entries.Add(licenseType, eval = new AncillaryEntry());
                    _setDirty();
                }

                // The accessor is used only for its DaysRemaining setter, which calls the dirty
                // callback only when the stored value was not already 0.
                var access = new EntryAccessor(eval, _setDirty) {DaysRemaining = 0};


                licenseType = ((byte)LicenseType.Evaluation).ToString() + "-Family";
                // Only properties of the entry values change inside this loop; adding or removing
                // dictionary keys here would make the enumeration throw.
                foreach (var entry in Data.Entries)
                {
                    // An OrdinalIgnoreCase prefix test, so "N-Family" matches "N-Family7" and
                    // "N-Family12" alike.
                    if (entry.Key.StartsWith(licenseType, StringComparison.OrdinalIgnoreCase))
                    {
                        var tmp = new EntryAccessor(entry.Value, _setDirty) { DaysRemaining = 0 };
                    }
                }

                return true;
            }
        }
        
        /// <summary>
        /// Builds the entry key and returns an accessor over that entry, adding and registering it
        /// if absent. The key is the license type's byte value in decimal, then "-" and the
        /// thumbprint for a temp key, then "-Family" and the family id for an evaluation with a
        /// nonzero family; type value N, thumbprint AB and family 7 give "N-AB-Family7".
        /// </summary>
        public IAncillaryLicenseDetails GetLicense(ILicense details)
        {
            var key = ((byte)details.LicenseType).ToString();
            if (details.IsTempKey())
                key += "-" + details.Thumbprint;

            if (details.LicenseType == LicenseType.Evaluation && details.LicenseFamilyId > 0)
                key += "-Family" + details.LicenseFamilyId;

            // Creating the empty dictionary alone does not call the dirty callback; only adding an
            // entry below does.
            if (Data.Entries == null)
                Data.Entries = new Dictionary<string, AncillaryEntry>();

            AncillaryEntry entry;
            if (!Data.Entries.TryGetValue(key, out entry))
            {
                Data.Entries.Add(key, entry = new AncillaryEntry());
                _setDirty();
            }

            return new EntryAccessor(entry, _setDirty);
        }
    }

    /// <summary>
    /// Change-tracking view over one AncillaryEntry, sharing the dirty callback of the
    /// BucketAccessor that created it.
    /// </summary>
    internal class EntryAccessor : IAncillaryLicenseDetails
    {
        private readonly Action _setDirty;

        public AncillaryEntry Data { get; }

        public EntryAccessor(AncillaryEntry data, Action setDirty)
        {
            Data = data;
            _setDirty = setDirty;
        }
        
        public int? DaysRemaining
        {
            get { return Data.DaysRemaining; }
            set
            {
                if (Equals(value, Data.DaysRemaining))
                    return;

                Data.DaysRemaining = value;
                _setDirty();
            }
        }
        
        /// <summary>
        /// Goes through the DaysRemaining setter, so it marks dirty only when the value was not
        /// already 0.
        /// </summary>
        public void ForceExprire()
        {
            DaysRemaining = 0;
        }
    }
    
    /// <summary>
    /// Extra hardware keys kept in the ancillary record; HardwareWrapper lists Alternates after the
    /// wrapped source's own alternate keys.
    /// </summary>
    [DataContract]
    public class HardwareData
    {
        [DataMember]
        public List<byte[]> Alternates { get; set; }
    }

    /// <summary>
    /// Top-level change-tracking view over AncillaryMain. Load, Save, Exists, ValidateStorage and
    /// SelfDestruct are virtual and here do nothing but report success, OnPropertyChanged only
    /// raises IsDirty, and nothing in this class sets IsDirty back to false.
    /// </summary>
    public class MainAccessor : IAncillaryStore
    {
        public AncillaryMain Data { get; protected set; }
        public bool IsDirty { get; protected set; }

        private readonly object _gate = new object();

        public MainAccessor(AncillaryMain data)
        {
            Data = data;
        }

        public DateTime? EarliestTamerDate
        {
            get { return Data.EarliestTamerDate; }
            set
            {
                if (Equals(value, Data.EarliestTamerDate))
                    return;

                Data.EarliestTamerDate = value;
                OnPropertyChanged();
            }
        }

        public int? LicenseCheckFrequency
        {
            get { return Data.LicenseCheckFrequency; }
            set
            {
                if (Equals(value, Data.LicenseCheckFrequency))
                    return;

                Data.LicenseCheckFrequency = value;
                OnPropertyChanged();
            }
        }

        public DateTime? LastAccessMarker
        {
            get { return Data.LastAccessMarker; }
            set
            {
                // Unlike its neighbours this setter never calls OnPropertyChanged, so a change
                // here on its own leaves IsDirty as it was.
                if (Equals(value, Data.LastAccessMarker))
                    return;

                Data.LastAccessMarker = value;

                // We are just updating something which is unprotected by the hash
            }
        }

        public byte[] StoreHash
        {
            get { return Data.StoreHash; }
            set
            {
                // Compared by content through IsByteArrayEqual, which treats two nulls as unequal,
                // so assigning null over null still marks dirty.
                if (IsByteArrayEqual(value, Data.StoreHash))
                    return;

                Data.StoreHash = value;
                OnPropertyChanged();
            }
        }

        public string DefaultSymmetricAlgorithm
        {
            get { return Data.DefaultSymmetricAlgorithm; }
            set
            {
                if (Equals(value, Data.DefaultSymmetricAlgorithm))
                    return;

                Data.DefaultSymmetricAlgorithm = value;
                OnPropertyChanged();
            }
        }

        public AncillaryEncData SymmetricDetails
        {
            get { return Data.SymmetricDetails; }
            set
            {
                // Returns early only when both init vectors and both keys are non-null and equal
                // by content and the algorithms match; because IsByteArrayEqual treats two nulls
                // as unequal, a null value or one with null arrays is always assigned and marks
                // dirty.
                if (IsByteArrayEqual(value?.InitVector, Data.SymmetricDetails?.InitVector) &&
                    IsByteArrayEqual(value?.Key, Data.SymmetricDetails?.Key) &&
                    Equals(value?.Algorithm, Data.SymmetricDetails?.Algorithm))
                    return;

                Data.SymmetricDetails = value;
                OnPropertyChanged();
            }
        }

        public bool? OnlineCheckingDisabled
        {
            get { return Data.OnlineCheckingDisabled; }
            set
            {
                // Lifted == on bool?: null equals null, and null differs from both true and false.
                if (value == Data.OnlineCheckingDisabled)
                    return;

                Data.OnlineCheckingDisabled = value;
                OnPropertyChanged();
            }
        }

        public DateTime? LastContactInfoDate
        {
            get { return Data.LastContactInfoDate; }
            set
            {
                var val1 = Data.LastContactInfoDate;
                var val2 = value;
                if (val1 == val2)
                    return;

                Data.LastContactInfoDate = value;
                OnPropertyChanged();
            }
        }

        public UserDetailsData LastContactDetails
        {
            get { return Data.LastContactDetails; }
            set
            {
                // Only these four fields decide equality; a null value counts as equal to a
                // current object whose four fields are all null, and the reverse holds too.
                if (Equals(value?.Email, Data.LastContactDetails?.Email) &&
                    Equals(value?.FirstName, Data.LastContactDetails?.FirstName) &&
                    Equals(value?.LastName, Data.LastContactDetails?.LastName) &&
                    Equals(value?.Phone, Data.LastContactDetails?.Phone))
                    return; 

                Data.LastContactDetails = value;
                // A real change also stamps LastContactInfoDate directly on Data with UtcNow
                // passed through AllowTests, bypassing that property's setter; the
                // OnPropertyChanged call below covers both writes.
                Data.LastContactInfoDate = DateTime.UtcNow.AllowTests();
                OnPropertyChanged();
            }
        }
        
        public string MasterCustomerId
        {
            get { return Data.MasterCustomerId; }
            set
            {
                if (Equals(value, Data.MasterCustomerId))
                    return;

                Data.MasterCustomerId = value;
                OnPropertyChanged();
            }
        }
        

        /// <summary>
        /// Returns null when the reference or its string form is null; otherwise it gets or creates
        /// the bucket under the lock and marks dirty only when a bucket is added.
        /// </summary>
        public IAncillaryContainerDetails GetContainer(LicenseContainerReference reference)
        {
            var key = reference?.AsString();
            if (key == null)
                return null;

            lock (_gate)
            {
                if (Data.Buckets == null)
                    Data.Buckets = new Dictionary<string, AncillaryBucket>();

                AncillaryBucket bucket;
                if (!Data.Buckets.TryGetValue(key, out bucket))
                {
                    Data.Buckets.Add(key, bucket = new AncillaryBucket());
                    OnPropertyChanged();
                }
                // The accessor reports through this instance's OnPropertyChanged, so later edits
                // to the bucket or its entries set IsDirty here.
                return new BucketAccessor(bucket, OnPropertyChanged);
            }
        }
        
        /// <summary>
        /// Content comparison for byte arrays: differing nullness returns false, two nulls also
        /// return false through the a != null test, and two non-null arrays compare element by
        /// element, so {1,2} equals {1,2} but not {1,2,3}.
        /// </summary>
        static bool IsByteArrayEqual(byte[] a, byte[] b)
        {
            // Parsed as (a == null) != (b == null), which is true exactly when one side is null.
            if (a == null != (b == null))
                return false;

            return a != null && b.SequenceEqual(a);
        }

        /// <summary>
        /// Zeroes evaluation days in every existing bucket without creating any; the no-op callback
        /// means neither added entries nor changed DaysRemaining values set IsDirty.
        /// </summary>
        public virtual void SelfDestructEvals()
        {
            lock (_gate)
            {
                if (Data.Buckets == null)
                    return;

                foreach (var item in Data.Buckets.Values) // not saved
                    new BucketAccessor(item, () => {}).ExpireEvals(); 
            }
        }

        /// <summary>
        /// These persistence members are virtual so a subclass can supply real storage; on this
        /// base class Load and Save return true although nothing is read or written.
        /// </summary>
        public virtual void SelfDestruct()
        {
        }

        public virtual bool ValidateStorage()
        {
            return true;
        }

        public virtual bool Exists()
        {
            return true;
        }

        public virtual bool Load()
        {
            return true;
        }

        public virtual bool Save()
        {
            return true;
        }

        /// <summary>
        /// The only place this class sets IsDirty; bucket and entry edits reach it only through the
        /// delegate GetContainer passes to BucketAccessor.
        /// </summary>
        protected virtual void OnPropertyChanged()
        {
            IsDirty = true;
        }
    }
}
