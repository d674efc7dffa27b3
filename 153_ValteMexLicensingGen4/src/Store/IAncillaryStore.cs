using System;
using System.Linq;

namespace ValteMex.Licensing.Gen4.Store {
    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Models;

    /// <summary>
    /// A non-licensing information store. Usually backed by the same persistence container as the primary store, this
    /// is offered to add information about the licensing store. 
    /// </summary>
    /// <remarks>
    /// We don't want to store this information in the licensing store because there is special protect applied there
    /// such as transactional security and encryption. 
    /// 
    /// Remember you don't need to guard against evil in this store, there is not FIPS restrictions on security and no
    /// need to be transactional. The Primary store might not be available at all, but this store is good as long as it
    /// was exported - because it is not drived from our code.
    /// </remarks>
    public interface IAncillaryStore {
        /// <summary>
        /// When present and non-null, this is the date at which the last Tamper check was performed. This data is not used
        /// for offensive purposes - it records the last known date used to check if the system clock was moved logically back
        /// in time. If it is null, it is because we've never done a tamper check - or because we were forced to reset this data.
        /// 
        /// This date may be reset - it will be set to the time of the oldest license memorialized in the store -- as long as it
        /// appears to be correct and as long as the last logged in date isn't in the future. We set this IF it is null.
        /// </summary>
        DateTime?   EarliestTamerDate       { get; set; }

        /// <summary>
        /// If the user resets this setting in production code we'll check as frequently as this setting requests. The value is given
        /// in days. The minimum setting is 1 and the maximum is 90.
        /// </summary>
        int?        LicenseCheckFrequency   { get; set; }

        /// <summary>
        /// When present and non-null this date records the last known contact with, or revalidation of the store.
        /// 
        /// Revalidation means that even though is a pure local operation, we presume there are last-state being performed
        /// which implies the customer's has finished the software on site with the store.
        /// </summary>
        DateTime?   LastAccessMarker        { get; set; }
        
        /// <summary>
        /// If this field is present, it stores a hash of the main store data. This allows us to validate the primary store
        /// was not substituted. Because the ancillary store is NOT encrypted, this set of bytes is not verifiable for confidentiality
        /// in any fashion.
        /// 
        /// We set a hash iff this should be non-null and null on write, and on read if it doesn't match we do not operate.
        /// </summary>
        byte[]      StoreHash               { get; set; }

        // because the ancillary store is not encrypted, it is understood that these settings are going to have to be reset if the
        // store is moved or copied.
        string                  DefaultSymmetricAlgorithm   { get; set; }
        /// <summary>
        /// Not encrypted like the rest of this store. Like DefaultSymmetricAlgorithm, it must be
        /// reset when the store is moved or copied.
        /// </summary>
        AncillaryEncData        SymmetricDetails            { get; set; }

        /// <summary>
        /// Returns the cached details kept for the given license container.
        /// </summary>
        /// <param name="reference"></param>
        /// <returns></returns>
        [NotNull]
        IAncillaryContainerDetails GetContainer(LicenseContainerReference reference);

        /// <summary>
        /// Causes all eval tags to be reset.
        /// </summary>
        void SelfDestructEvals();


        #region higher level stuff that lives off the store.
        /// <summary>
        /// Null means the setting was never stored. Read it as unset rather than as false.
        /// </summary>
        bool?       OnlineCheckingDisabled      { get; set; }
        /// <summary>
        /// Read-only here, so it cannot be set through this interface. Null means no contact
        /// details were recorded.
        /// </summary>
        DateTime?   LastContactInfoDate         { get; }
        /// <summary>
        /// The contact details most recently recorded for the store.
        /// </summary>
        UserDetailsData LastContactDetails      { get; set; }

        /// <summary>
        /// Plain text, because this store is not encrypted.
        /// </summary>
        string MasterCustomerId                 { get; set; }
        #endregion


        #region Storage Operations
        /// <summary>
        /// True when in-memory values differ from what was last saved. Call Save to persist them.
        /// </summary>
        bool     IsDirty                     { get; }

        /// <summary>
        /// Erases the store. Unlike SelfDestructEvals, this is not limited to evaluation tags.
        /// </summary>
        void    SelfDestruct();
        /// <summary>
        /// Each of these boolean operations reports failure through its return value rather than by
        /// throwing.
        /// </summary>
        bool    ValidateStorage();
        /// <summary>
        /// Check Exists before Load to tell a missing store apart from a failed read.
        /// </summary>
        bool    Exists();
        bool    Load();
        bool    Save();


        #endregion
    }
}
