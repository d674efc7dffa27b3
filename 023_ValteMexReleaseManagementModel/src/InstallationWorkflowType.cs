using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.ReleaseManagement.Model
{
    /// <summary>
    ///     <p>Installation workflow types</p>
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstallationWorkflowType
    {
        /// <summary>By default used for any installation mode</summary>
        [EnumMember(Value = "All")]
        All = default(int),

        /// <summary>Express installation</summary>
        [EnumMember(Value = "ExpressInstall")]
        ExpressInstall,

        /// <summary>Advanced installation</summary>
        [EnumMember(Value = "AdvancedInstall")]
        AdvancedInstall,

        /// <summary>Upgrade</summary>
        [EnumMember(Value = "Upgrade")]
        Upgrade,

        [EnumMember(Value = "Invalid")]
        Invalid,
    }
}
