using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>Summary prerequisite check result of management object in target environment</summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ConditionResult
    {
        /// <summary>Allowed environment</summary>
        [EnumMember(Value = "Allow")]
        Allow = default(int),

        /// <summary>Allow environment and warning some prerequisite</summary>
        [EnumMember(Value = "Warning")]
        Warning,

        /// <summary>Disallowed environment and warning some issue</summary>
        [EnumMember(Value = "NotAllow")]
        NotAllow,
    }
}
