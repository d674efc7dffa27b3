/*
 * Orchestrator view of a log entry: adds sender IP, raw bytes, raw source IPs, a property bag,
 * node caption and ID, discarding, and methods to add tags, fields and sources or to get and set
 * one field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ValteMex.Orion.LogMgmt.Contract.Dictionary;
using ValteMex.Orion.LogMgmt.Contract.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.RuleProcessing.Tags;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface ILogEntryOrchestratorData : ILogEntryData
    {
        string IpAddress { get; set; }

        /// <summary>
        /// Json.NET skips RawMessage, and likewise RawSourceIpAddresses and Properties, when
        /// serializing.
        /// </summary>
        [JsonIgnore]
        byte[] RawMessage { get; set; }

        [JsonIgnore]
        string[] RawSourceIpAddresses { get; set; }

        /// <summary>
        /// Hides the base Fields with a derived value type, which covariance allows; its own JSON
        /// name avoids a clash with the base member.
        /// </summary>
        [JsonProperty("OrchestratorFields")]
        new IReadOnlyStringDictionary<ILogEntryFieldData> Fields { get; }

        [JsonProperty("OrchestratorSecondarySources")]
        new IReadOnlyCollection<ILogEntrySecondarySource> SecondarySources { get; }

        [JsonIgnore]
        IDictionary<string, object> Properties { get; set; }

        string NodeCaption { get; set; }

        bool Discarded { get; }

        int? NodeId { get; set; }

        void Discard();

        void AddTags(IList<ILogEntryTag> tags);

        void AddFieldValues(Dictionary<string, ILogEntryFieldData> fieldValues);

        void AddSecondarySources(IEnumerable<ILogEntrySecondarySource> secondarySources);

        FieldValue GetFieldValue(string fieldName);

        void SetFieldValue(string fieldName, FieldValue value, DataFormat dataFormat, bool doNotPersist);

        void SetFieldValue(string fieldName, FieldValue value, DataFormat dataFormat);

        void SetFieldValue(string fieldName, FieldValue value);

        string ToDebugString(bool includeFields);
    }
}
