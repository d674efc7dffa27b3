using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// Product setup state for update
    /// </summary>
    public enum ProductsSetupStatus
    {
        /// <summary>
        /// Product setup can be updated.
        /// </summary>
        UpgradeReady,
        /// <summary>
        /// Product setup is up-to-date.
        /// </summary>
        UpToDate,
        /// <summary>
        /// Product setup of products set cannot be updated.
        /// </summary>
        NotSupported,
        /// <summary>
        /// Product setup has wrong hotfix wrapper
        /// </summary>
        WrongHotFixWrapper
    }

    /// <summary>
    /// NotSpecified is the first member, so it is the default value of this type.
    /// </summary>
    public enum OsEditionType
    {
        NotSpecified,
        Personal,
        NotPersonal
    }


    /// <summary>
    /// StringEnumConverter makes Json.NET write these values by name, so renaming a member changes
    /// the JSON it produces and the JSON it accepts.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UpdateInformationStatus
    {
        [EnumMember(Value = "Ok")]
        // No warning or error to display
        Ok,

        [EnumMember(Value = "Warning")]
        // Warning - the user is allowed to continue with update
        Warning,

        [EnumMember(Value = "Error")]
        // Error - the user is not allowed to continue with update
        Error
    }

    /// <summary>
    /// Serialised by name through StringEnumConverter, so renaming a member breaks JSON that is
    /// already stored.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MaintenanceVersionModification
    {
        /// <summary>
        /// The numeric values are set explicitly, so reordering members does not change what they
        /// mean.
        /// </summary>
        [EnumMember(Value = "None")]
        // No downgrade adjustment
        None = 0,

        [EnumMember(Value = "Downgraded")]
        // Downgraded from hotfix
        Downgraded = 1,

        [EnumMember(Value = "ForcedNewest")]
        // We have forced downgrade from maintenance version to meet SW's version policy
        ForcedNewest = 2,

        [EnumMember(Value = "NoUpgrade")]
        // We don't offer the downgraded product as an upgrade to keep SW's version policy
        NoUpgrade = 3
    }

    /// <summary>
    /// Enum for message categories
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageCategory
    {
        [EnumMember(Value = "Maintenance")]
        // Message shown as consequence of maintenance downgrade
        Maintenance =
            0,

        [EnumMember(Value = "Compatibility")]
        // Message shown as consequence of downgrade that bear risk of compatibility problems between Orion or some module and its dependencies
        Compatibility = 1,

        [EnumMember(Value = "Error")]
        Error = 2
    }

    /// <summary>
    /// Enum for message display types
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MessageDisplayType
    {
        [EnumMember(Value = "Error")]
        // Message is shown as error
        Error = 0,

        [EnumMember(Value = "Warning")]
        // Message is shown as warning
        Warning = 1,

        [EnumMember(Value = "Detailed")]
        Detailed = 2
    }


    /// <summary>
    /// Unknown is 0, so an unset field of this type reads as Unknown.
    /// </summary>
    public enum VersionSupportState
    {
        Unknown = 0,
        Known = 1,
        Older = 2,
        Newer = 3
    }

    /// <summary>
    /// Base is 0, so an unset policy falls back to the base validation.
    /// </summary>
    public enum ValidationPolicy
    {
        /// <summary>
        /// The base validation policy
        /// </summary>
        Base = 0,
        /// <summary>
        /// The numeric values are explicit, so these members keep their values if the list is
        /// reordered.
        /// </summary>
        IgnoreAll = 1,
        Full = 2
    }
}
