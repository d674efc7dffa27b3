using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Condition types used in package manifest</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConditionType
    {
        /// <summary>Invalid condition</summary>
        [EnumMember(Value = "Invalid")]
        Invalid = default(int),

        /// <summary>Check installed component type</summary>
        [EnumMember(Value = "InstallationType")]
        InstallationType,

        /// <summary>Check registry key and value</summary>
        [EnumMember(Value = "Registry")]
        Registry,

        /// <summary>Check file version</summary>
        [EnumMember(Value = "FileVersion")]
        FileVersion,

        /// <summary>Check platform compatibility</summary>
        [EnumMember(Value = "Platform")]
        Platform,

        /// <summary>Check OS version</summary>
        [EnumMember(Value = "OperatingSystem")]
        OperatingSystem,

        /// <summary>Check installation type</summary>
        [EnumMember(Value = "InstallationWorkflowType")]
        InstallationWorkflowType,

        /// <summary>
        /// ConditionTypeConverter maps each member except Invalid to a condition class. A new
        /// member needs an entry there as well, or it deserializes to null.
        /// </summary>
        [EnumMember(Value = "SqlQuery")]
        SqlQuery,

        [EnumMember(Value = "SqlVersion")]
        SqlVersion,

        [EnumMember(Value = "SocMode")]
        SocMode,
    }
}
