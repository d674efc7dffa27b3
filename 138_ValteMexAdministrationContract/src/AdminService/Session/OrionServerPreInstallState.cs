/*
 * States an Orion server can be in before installation, each with an explicit number.
 * StringEnumConverter makes Json.NET write them as their EnumMember text, which holds even if a C#
 * member is renamed.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrionServerPreInstallState
    {
        /// <summary>
        /// Value 0, so a state that was never assigned reads as Unknown.
        /// </summary>
        [EnumMember(Value = "Unknown")]
        Unknown = 0,

        [EnumMember(Value = "LocalInstallationIsRunning")]
        LocalInstallationIsRunning = 1,

        [EnumMember(Value = "UpToDate")]
        UpToDate = 2,

        [EnumMember(Value = "Updatable")]
        Updatable = 3,

        [EnumMember(Value = "NotUpdatable")]
        NotUpdatable = 4,

        [EnumMember(Value = "Failed")]
        Failed = 5,

        [EnumMember(Value = "Excluded")]
        Excluded = 6,
    }
}
