using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Pollers.Framework
{
    /// <summary>
    /// Outcome of a poll or an inventory. Successful is the same value as Success, Failed and
    /// Failure the same as Fail: pollers use each spelling.
    /// </summary>
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public enum ResultState
    {
        [EnumMember] Unknown = 0,
        NoStatus = Unknown,
        [EnumMember] Success = 1,
        Successful = Success,
        OK = Success,
        Ok = Success,
        [EnumMember] Fail = 2,
        Failed = Fail,
        Failure = Fail,
        [EnumMember] Error = 3,
        [EnumMember] NonAvailable = 4,
        [EnumMember] Warning = 5,
        [EnumMember] Canceled = 6,
        // A plug-in's warning: the poll ended without data.
        Plugin_Warn_NoData = Warning
    }

    /// <summary>
    /// Error number (0 for none, SNMP errors are 31000 + status) and its text.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class ResultError
    {
        public ResultError()
        {
        }

        public ResultError(uint errorNumber) : this(errorNumber, null)
        {
        }

        public ResultError(uint errorNumber, string description)
        {
            ErrorNumber = errorNumber;
            Description = description;
        }

        [DataMember]
        public uint ErrorNumber { get; set; }

        [DataMember]
        public string Description { get; set; }

        public uint ErrorCode
        {
            get { return ErrorNumber; }
        }

        /// <summary>
        /// A new error 0 ("no error") for a result.
        /// </summary>
        public static ResultError NoErrorInstance
        {
            get { return new ResultError(0); }
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", ErrorNumber, Description);
        }
    }

    /// <summary>
    /// What a poller returns; pollers derive their own result with the polled data.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class PollerResultBase
    {
        [DataMember]
        public ResultState Outcome { get; set; }

        [DataMember]
        public ResultError Error { get; set; }
    }

    /// <summary>
    /// What an inventory (support detection) returns.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class InventoryResultBase
    {
        [DataMember]
        public ResultState Outcome { get; set; }

        [DataMember]
        public ResultError Error { get; set; }
    }

    /// <summary>
    /// Inventory of one poller: Success when the device supports it, NonAvailable when not.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class InventoryPollerResult : InventoryResultBase
    {
        public static InventoryPollerResult SupportedResult
        {
            get { return new InventoryPollerResult { Outcome = ResultState.Success, IsSupported = true, Error = new ResultError(0) }; }
        }

        public static InventoryPollerResult NotSupportedResult
        {
            get { return new InventoryPollerResult { Outcome = ResultState.NonAvailable, Error = new ResultError(0) }; }
        }

        [DataMember]
        public bool IsSupported { get; set; }
    }

    /// <summary>
    /// Inventory of a group of pollers: the poller types that the device supports.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class InventoryPollersResult : InventoryResultBase
    {
        public InventoryPollersResult()
        {
            PollerTypes = new List<string>();
        }

        [DataMember]
        public List<string> PollerTypes { get; set; }
    }
}
