using System.Runtime.Serialization;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// This is the telemetry state of the license. 
    /// </summary>
    [DataContract]
    public enum TelemetryLastKnownState
    {
        /// <summary>
        /// Implicit numbering from 0. A default value reads as NotSent. Append new states at the
        /// end.
        /// </summary>
        [EnumMember]
        NotSent,

        [EnumMember]
        Uncorrelated,

        [EnumMember]
        Correlated
    }
}
