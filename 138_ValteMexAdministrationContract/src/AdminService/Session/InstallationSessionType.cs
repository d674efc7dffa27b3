/*
 * Lists the kinds of installation session, each with an explicit number, and Json.NET writes them
 * as their EnumMember text through StringEnumConverter.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum InstallationSessionType
    {
        [EnumMember(Value = "Upgrade")]
        Upgrade = 0,

        [EnumMember(Value = "Plan")]
        Plan = 1,

        [EnumMember(Value = "PreStage")]
        PreStage = 2,
        [EnumMember(Value = "RemediateServices")]
        RemediateServices = 3,
        /// <summary>
        /// None is 4, not 0, so an unset field reads as Upgrade rather than None.
        /// </summary>
        [EnumMember(Value = "None")]
        None = 4,
    }
}
