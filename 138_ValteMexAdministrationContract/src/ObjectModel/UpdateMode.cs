using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.ObjectModel
{
    /// <summary>
    /// No member has the value 0, so default(UpdateMode) is 0, which names no mode. Always set a
    /// mode explicitly.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UpdateMode
    {
        /// <summary>
        /// Apply both types of updates: install new products and upgrade installed ones. Use no flags to apply the same mode.
        /// </summary>
        [EnumMember(Value = "InstallAndUpgrade")]
        InstallAndUpgrade = 1,

        /// <summary>
        /// Apply only hotfixes: upgrade installed products. New products will not be installed. Use -hotfixOnly to apply this mode.
        /// </summary>
        [EnumMember(Value = "HotfixOnly")]
        HotfixOnly = 2,

        /// <summary>
        /// Apply only new components: install new products. Hotfixes will not be applied. Use -installOnly to apply this mode.
        /// </summary>
        [EnumMember(Value = "InstallOnly")]
        InstallOnly = 3
    }
}
