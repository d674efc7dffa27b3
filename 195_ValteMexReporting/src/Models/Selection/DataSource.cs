using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Describes where report rows come from and how they are filtered.
    /// </summary>
    [DataContract]
    public class DataSource
    {
        [DataMember]
        public Guid RefId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public DataSourceType Type { get; set; }

        [DataMember]
        public string CommandText { get; set; }

        /// <summary>
        /// Entity type that identify target entity used in filters (primary table)
        /// </summary>
        [DataMember]
        public string MasterEntity { get; set; }

        [DataMember]
        public Expr Filter { get; set; }

        /// <summary>
        /// Defines URI of Swis entities used for filter evaluation
        /// </summary>
        [DataMember]
        public string[] EntityUri { get; set; }

        [DataMember]
        public DynamicSelectionType DynamicSelectionType { get; set; }

        /// <summary>
        /// Omitted from serialized output when null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public string CommandTextSignature { get; set; }

        /// <summary>
        /// Id of NetObject instance used in context
        /// </summary>
        [DataMember]
        public string NetObjectId { get; set; }

        /// <summary>
        /// Context keys used for advanced filters (e.g. filters for alert time etc.)
        /// </summary>
        public KeyValuePair<string, string>[] QueryContext { get; set; }

        /// <summary>
        /// Creates shallow copy of this instance
        /// </summary>
        public DataSource CloneShallow()
        {
            // Members are copied by reference, so Filter, EntityUri and QueryContext are shared
            // with the copy.
            return (DataSource) this.MemberwiseClone();
        }

        /// <summary>
        /// Check data source supports advanced filters
        /// </summary>
        public bool SupportsAdvancedFiltering()
        {
            // Only a CustomSQL source is excluded from advanced filters.
            return !(Type == DataSourceType.CustomSQL);
        }
    }
}
