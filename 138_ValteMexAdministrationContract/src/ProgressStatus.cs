/*
 * Status values for progress reporting. Json.NET writes them as their names rather than as
 * numbers, and the EnumMember values give data contract serialization the same names.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract
{
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProgressStatus
    {
        /// <summary>
        /// Stopped is the first member, so it is the default value 0 of any unset field.
        /// </summary>
        [EnumMember(Value = "Stopped")]
        Stopped,
        [EnumMember(Value = "Pending")]
        Pending,
        [EnumMember(Value = "Running")]
        Running,
        [EnumMember(Value = "UninstallingLegacyOrion")]
        UninstallingLegacyOrion,
        [EnumMember(Value = "Succeeded")]
        Succeeded,
        [EnumMember(Value = "Failed")]
        Failed,
        [EnumMember(Value = "Aborted")]
        Aborted,
        [EnumMember(Value = "Invalid")]
        Invalid,
        [EnumMember(Value = "ActionRequired")]
        ActionRequired,
        [EnumMember(Value = "Queued")]
        Queued
    }
}
