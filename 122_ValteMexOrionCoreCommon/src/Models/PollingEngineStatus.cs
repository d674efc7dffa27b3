/*
 * Holds a snapshot of one polling engine's counters as a plain data contract: element counts per
 * object kind, a timestamp, a paused flag, and separate status and statistic figures for ICMP and
 * SNMP, namely polling index, polls per second and outstanding polls, plus per-second caps. It has
 * no logic. Every property is an auto-property marked DataMember without a Name, so each one
 * crosses the wire under its own property name.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    /// <summary>
    /// Data Class for Orion to hold polling engine status for .NET client
    /// </summary>
    [Serializable]
    [DataContract(Name="PollingEngineStatus", Namespace="http://schemas.valtemex.com/2008/Core")]
    public class PollingEngineStatus 
    {
        [DataMember]
        public int NetworkNodeElements { get; set; }
        [DataMember]
        public int InterfaceElements { get; set; }
        [DataMember]
        public int VolumeElements { get; set; }
        [DataMember]
        public DateTime DateTime { get; set; }
        [DataMember]
        public bool Paused { get; set; }
        [DataMember]
        public int MaxOutstandingPolls { get; set; }
        /// <summary>
        /// Polling indexes are kept as text, not numbers, so their format is whatever the sender
        /// writes.
        /// </summary>
        [DataMember]
        public string ICMPStatusPollingIndex { get; set; }
        [DataMember]
        public string SNMPStatusPollingIndex { get; set; }
        [DataMember]
        public double ICMPStatusPollsPerSecond { get; set; }
        [DataMember]
        public double SNMPStatusPollsPerSecond { get; set; }
        [DataMember]
        public int DNSOutstanding { get; set; }
        [DataMember]
        public int ICMPOutstanding { get; set; }
        [DataMember]
        public int SNMPOutstanding { get; set; }
        [DataMember]
        public string ICMPStatisticPollingIndex { get; set; }
        [DataMember]
        public string SNMPStatisticPollingIndex { get; set; }
        [DataMember]
        public double ICMPStatisticPollsPerSecond { get; set; }
        [DataMember]
        public double SNMPStatisticPollsPerSecond { get; set; }
        /// <summary>
        /// The caps are held as whole polls per second, while the measured rates above are
        /// fractional doubles.
        /// </summary>
        [DataMember]
        public int MaxStatusPollsPerSecond { get; set; }
        [DataMember]
        public int MaxStatisticPollsPerSecond { get; set; }
	}
}
