using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.Orion.Common;

namespace ValteMex.Orion.Core.Models.Alerting
{
    /// <summary>
    /// Stored settings for one condition in a chain, written as XML with the list helpers below.
    /// </summary>
    [DataContract]
    public sealed class AlertConditionShelve
    {
        /// <summary>
        /// Alert condition type.
        /// </summary>
        [DataMember]
        public string ConditionTypeID { get; set; }

        /// <summary>
        /// Object type. (e.g. Orion.Nodes...)
        /// </summary>
        [DataMember]
        public string ObjectType { get; set; }

        /// <summary>
        /// Serialized configuration.
        /// </summary>
        [DataMember]
        public string Configuration { get; set; }

        /// <summary>
        /// And/or trigger conjunction.
        /// </summary>
        [DataMember]
        public ConditionConjunctionOperator ConjunctionOperator { get; set; }

        /// <summary>
        /// Possible threshold time limit.
        /// </summary>
        [DataMember]
        public TimeSpan? AndThenTimeInterval { get; set; }

        /// <summary>
        /// Possible threshold net object count.
        /// </summary>
        [DataMember]
        public int? NetObjectsMinCountThreshold { get; set; }
        
        /// <summary>
        /// Possible threshold net object count - threshold inversion option
        /// </summary>
        [DataMember]
        public bool IsInvertedMinCountThreshold { get; set; }

        /// <summary>
        /// Possible threshold time length.
        /// </summary>
        [DataMember]
        public TimeSpan? SustainTime { get; set; }

        /// <summary>
        /// Condition chain calculation type.
        /// </summary>
        [DataMember]
        public ConditionChainType ChainType { get; set; }

        /// <summary>
        /// Restores condition array shelved configuration from specified string.
        /// </summary>
        public static IEnumerable<AlertConditionShelve> FromXmlStringEnumerable(string data)
        {
            // Null or empty input yields null rather than an empty sequence, so callers must check
            // for null.
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            // Deserializes as List<AlertConditionShelve>, the same type ToXmlStringEnumerable
            // writes, so the two stay symmetric.
            return SerializationHelper.FromXmlString<List<AlertConditionShelve>>(data);
        }

        /// <summary>
        /// Stores condition array in string.
        /// </summary>
        public static string ToXmlStringEnumerable(IEnumerable<AlertConditionShelve> data)
        {
            // A null input gives null, matching FromXmlStringEnumerable's result for empty data.
            if (data == null)
            {
                return null;
            }

            // Materialized to a List so the written XML has the type that FromXmlStringEnumerable
            // reads back.
            return SerializationHelper.ToXmlString(data.ToList());
        }
    }
}
