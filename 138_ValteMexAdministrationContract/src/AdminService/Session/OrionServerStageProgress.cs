using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ValteMex.Administration.Contract.AdminService.Session
{
    /// <summary>
    /// Numeric order does not follow the lifecycle. For example, Queued (9) comes before Running
    /// (2), so do not compare progress values with greater-than or less-than.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum OrionServerStageProgress
    {
        [EnumMember(Value = "NotStarted")]
        NotStarted = 0,
        [EnumMember(Value = "WaitingForMain")]
        WaitingForMain = 1, // additional pollers & websites
        [EnumMember(Value = "Running")]
        Running = 2,
        [EnumMember(Value = "UninstallingLegacyOrion")]
        UninstallingLegacyOrion = 3,
        [EnumMember(Value = "Finished")]
        Finished = 4,
        [EnumMember(Value = "Canceled")]
        Canceled = 5,
        [EnumMember(Value = "Failed")]
        Failed = 6,
        /// <summary>
        /// Cancelling (7) is the in-progress step before Canceled (5), even though its value is
        /// higher.
        /// </summary>
        [EnumMember(Value = "Cancelling")]
        Cancelling = 7,//in progress
        [EnumMember(Value = "ActionRequired")]
        ActionRequired = 8,
        [EnumMember(Value = "Queued")]
        Queued = 9, // will be added in case the upgradeplan is updated, then new upgrade process will be ready to run so its on queue
        [EnumMember(Value = "Skipped")]
        Skipped = 10,
    }
}
