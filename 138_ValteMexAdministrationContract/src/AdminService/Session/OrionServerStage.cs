/*
 * Steps an Orion server passes through in a session, each with an explicit number.
 * StringEnumConverter makes Json.NET write them as their EnumMember text rather than as integers.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrionServerStage
    {
        [EnumMember(Value = "None")]
        None = 0,

        /// <summary>
        /// Checks online connection and availability of update
        /// </summary>
        [EnumMember(Value = "ConnectionCheck")]
        ConnectionCheck = 1,

        /// <summary>
        /// Shares value 1 with ConnectionCheck, so the two compare equal and a stored 1 cannot tell
        /// them apart. Switch statements cannot list both as separate cases, and which name a value
        /// of 1 turns into as text is not fixed by this declaration.
        /// </summary>
        [Obsolete("UpdatesCheck is not used any more. It was replaced by ConnectionCheck due to new CU flow")]
        [EnumMember(Value = "UpdatesCheck")]
        UpdatesCheck = 1,

        [EnumMember(Value = "PreflightCheck")]
        PreflightCheck = 2,

        [EnumMember(Value = "Download")]
        Download = 3,

        [EnumMember(Value = "Installation")]
        Installation = 4,

        [EnumMember(Value = "Configuration")]
        Configuration = 5
    }
}
