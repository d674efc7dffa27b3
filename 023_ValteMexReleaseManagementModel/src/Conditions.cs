/*
 * Models installation conditions as a family of serializable types that share one abstract base
 * storing an Id and a ConditionType tag. Each concrete class passes its own fixed tag to the base
 * constructor, so Type always matches the runtime class, and then adds the data members its check
 * needs. The KnownType list lets DataContractSerializer read and write subclasses wherever a
 * ConditionBase is declared, such as Package.FeatureConditions. Json.NET is pointed at
 * ConditionTypeConverter for the base type. Clone is abstract, so each subclass decides how deep
 * its copy goes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>
    /// A new condition subclass needs a matching KnownType entry here; without one,
    /// DataContractSerializer rejects an instance of it held through a ConditionBase reference.
    /// </summary>
    [System.Serializable]
    [DataContract]
    [KnownType(typeof(FileVersionCondition))]
    [KnownType(typeof(InstallationTypeCondition))]
    [KnownType(typeof(InstallationWorkflowTypeCondition))]
    [KnownType(typeof(OperatingSystemCondition))]
    [KnownType(typeof(PlatformCondition))]
    [KnownType(typeof(RegistryCondition))]
    [KnownType(typeof(SqlQueryCondition))]
    [KnownType(typeof(SqlVersionCondition))]
    [KnownType(typeof(SocModeCondition))]
    [JsonConverterAttribute(typeof(JsonConverters.ConditionTypeConverter))]
    public abstract class ConditionBase
    {
        /// <summary>
        /// Leaves Id null, so a condition built through a parameterless subclass constructor has no
        /// Id until deserialization sets that DataMember.
        /// </summary>
        protected ConditionBase(ConditionType type)
        {
            Type = type;
        }

        /// <summary>
        /// Each subclass's Clone calls this overload so the copy keeps the source's Id; Id and Type
        /// can only be set here or by a serializer, because their setters are private.
        /// </summary>
        protected ConditionBase(ConditionType type, string id)
        {
            Id = id;
            Type = type;
        }

        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// Fixed by the subclass constructor and serialized alongside the subclass's own members,
        /// so readers can tell the condition kind from the data itself.
        /// </summary>
        [DataMember]
        public ConditionType Type { get; private set; }
        /// <summary>
        /// Every implementation returns a new object of the same subclass with the same Id, but
        /// depth differs: Allowed and AllowedVersions arrays are passed by reference, while
        /// OperatingSystemCondition copies OsVersions.
        /// </summary>
        public abstract ConditionBase Clone();
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class InstallationTypeCondition : ConditionBase
    {
        /// <summary>
        /// Under DataContract opt-in, this array plus the base's Id and Type are the only members
        /// this class serializes.
        /// </summary>
        [DataMember]
        public InstallationType[] Allowed { get; set; }

        public InstallationTypeCondition() : base(ConditionType.InstallationType)
        {
        }

        public InstallationTypeCondition(string id) : base(ConditionType.InstallationType, id)
        {
        }

        public override ConditionBase Clone()
        {
            // The clone gets the same array instance, so changing an element of the clone's
            // Allowed also changes the source; assigning a new array keeps them apart.
            return new InstallationTypeCondition(Id) {Allowed = Allowed};
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class InstallationWorkflowTypeCondition : ConditionBase
    {
        [DataMember]
        public InstallationWorkflowType[] Allowed { get; set; }

        public InstallationWorkflowTypeCondition() : base(ConditionType.InstallationWorkflowType)
        {
        }

        public InstallationWorkflowTypeCondition(string id) : base(ConditionType.InstallationWorkflowType, id)
        {
        }

        public override ConditionBase Clone()
        {
            // As in InstallationTypeCondition, the Allowed array is shared with the clone rather
            // than copied.
            return new InstallationWorkflowTypeCondition(Id) {Allowed = Allowed};
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class RegistryCondition : ConditionBase
    {
        [DataMember]
        public string RegistryKey { get; set; }

        [DataMember]
        public string ValueName { get; set; }

        [DataMember]
        public string EqualsToValue { get; set; }

        [DataMember]
        public string NotEqualsToValue { get; set; }

        [DataMember]
        public string MinimumVersion { get; set; }

        [DataMember]
        public bool InvertLogic { get; set; }

        /// <summary>
        /// StringEnumConverter makes Json.NET write RegistryView by enum name, for example
        /// "Registry64", rather than as a number.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Microsoft.Win32.RegistryView RegistryView { get; set; }

        public RegistryCondition() : base(ConditionType.Registry)
        {
        }

        public RegistryCondition(string id) : base(ConditionType.Registry, id)
        {
        }

        public override ConditionBase Clone()
        {
            // Every member is a string, bool or enum, so this copy shares no mutable state with
            // the source.
            return new RegistryCondition(Id)
           {
                RegistryKey = RegistryKey,
                ValueName = ValueName,
                EqualsToValue = EqualsToValue,
                NotEqualsToValue = NotEqualsToValue,
                MinimumVersion = MinimumVersion,
                InvertLogic = InvertLogic,
                RegistryView = RegistryView
            };
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class PlatformCondition : ConditionBase
    {
        [DataMember]
        public Platform Platform { get; set; }

        public PlatformCondition() : base(ConditionType.Platform)
        {
        }

        public PlatformCondition(string id) : base(ConditionType.Platform, id)
        {
        }

        public override ConditionBase Clone()
        {
            return new PlatformCondition(Id) {Platform = Platform};
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class FileVersionCondition : ConditionBase
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string Filename { get; set; }

        [DataMember]
        public string MinimumVersion { get; set; }

        public FileVersionCondition() : base(ConditionType.FileVersion)
        {
        }

        public FileVersionCondition(string id) : base(ConditionType.FileVersion, id)
        {
        }

        public override ConditionBase Clone()
        {
            // All three members are strings, so the clone is independent of the source.
            return new FileVersionCondition(Id)
            {
                Location = Location,
                Filename = Filename,
                MinimumVersion = MinimumVersion
            };
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class OperatingSystemCondition : ConditionBase
    {
        public OperatingSystemCondition() : base(ConditionType.OperatingSystem)
        {
        }

        public OperatingSystemCondition(string id) : base(ConditionType.OperatingSystem, id)
        {
        }

        /// <summary>
        /// Declared as IEnumerable, so it may hold a lazy sequence or a list; Clone calls ToArray,
        /// which enumerates it and gives the copy its own array, and a null sequence stays null.
        /// </summary>
        [DataMember]
        public IEnumerable<OsVersions> OsVersions { get; set; }

        public override ConditionBase Clone()
        {
            return new OperatingSystemCondition(Id) {OsVersions = OsVersions?.ToArray()};
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class SqlQueryCondition : ConditionBase
    {
        [DataMember]
        public string Query { get; set; }

        [DataMember]
        public ConditionResult ResultOnFreshExpressInstallation { get; set; }

        [DataMember]
        public ConditionResult ResultOnFreshStandardInstallation { get; set; }

        public SqlQueryCondition() : base(ConditionType.SqlQuery)
        {
        }

        public SqlQueryCondition(string id) : base(ConditionType.SqlQuery, id)
        {
        }

        public override ConditionBase Clone()
        {
            // Each member is assigned straight across; the Query string and both ConditionResult
            // values are not deep-copied.
            return new SqlQueryCondition(Id)
            {
                Query = Query,
                ResultOnFreshExpressInstallation = ResultOnFreshExpressInstallation,
                ResultOnFreshStandardInstallation = ResultOnFreshStandardInstallation
            };
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class SqlVersionCondition : ConditionBase
    {
        [DataMember]
        public DbVersions[] AllowedVersions { get; set; }

        [DataMember]
        public ConditionResult ResultOnFreshExpressInstallation { get; set; }

        [DataMember]
        public ConditionResult ResultOnFreshStandardInstallation { get; set; }

        public SqlVersionCondition() : base(ConditionType.SqlVersion)
        {
        }

        public SqlVersionCondition(string id) : base(ConditionType.SqlVersion, id)
        {
        }

        public override ConditionBase Clone()
        {
            // AllowedVersions is passed by reference, so the clone and the source share one
            // DbVersions array.
            return new SqlVersionCondition(Id)
            {
                AllowedVersions = AllowedVersions,
                ResultOnFreshExpressInstallation = ResultOnFreshExpressInstallation,
                ResultOnFreshStandardInstallation = ResultOnFreshStandardInstallation
            };
        }
    }

    [System.Serializable]
    [DataContract, System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1515:ConsiderMakingPublicTypesInternal", Justification = "Used in deserialization from JSON")]
    public class SocModeCondition : ConditionBase
    {
        /// <summary>
        /// Value is a bool, so when Json.NET reads input without this member it stays false.
        /// </summary>
        [DataMember]
        public bool Value { get; set; }

        public SocModeCondition() : base(ConditionType.SocMode)
        {
        }

        public SocModeCondition(string id) : base(ConditionType.SocMode, id)
        {
        }

        public override ConditionBase Clone()
        {
            return new SocModeCondition(Id)
            {
                Value = Value
            };
        }
    }
}
