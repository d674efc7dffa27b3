/*
 * Data-contract types for a serializable record. AncillaryBucket holds an optional last online
 * check time, the product version and its specification text, an optional RTM date, an optional
 * license template id and optional telemetry state. It also maps string keys to AncillaryEntry
 * records. Each AncillaryEntry carries an optional days-remaining count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Licensing.Gen4.Adapter
{
    /// <summary>
    /// The KnownType attributes list the member types the data contract serializer must be told
    /// about before it can write or read a bucket.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Version))]
    [KnownType(typeof(AncillaryEntry))]
    [KnownType(typeof(Models.TelemetryLastKnownState))]
    public class AncillaryBucket
    {
        [DataMember]
        public DateTime? LastOnlineCheck { get; set; }

        [DataMember]
        public Version ProductVersion { get; set; }

        [DataMember]
        public string ProductVersionSpecification { get; set; }

        [DataMember]
        public DateTime? RtmDate { get; set; }

        [DataMember]
        public int? LicenseTemplateId { get; set; }

        /// <summary>
        /// EmitDefaultValue is false, so a null telemetry state is left out of the serialized
        /// output instead of being written as null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public TelemetryLastKnownState? TelemetryState { get; set; }

        [DataMember]
        public Dictionary<string, AncillaryEntry> Entries { get; set; }
    }

    [DataContract]
    public class AncillaryEntry
    {
        [DataMember]
        public int? DaysRemaining { get; set; }
    }
}
