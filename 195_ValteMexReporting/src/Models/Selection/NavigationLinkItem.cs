using System.Runtime.Serialization;

namespace ValteMex.Reporting.Models.Selection
{
    /// <summary>
    /// Contains detailed information about a fragment of path to a navigation property.
    /// </summary>
    [DataContract]
    public sealed class NavigationLinkItem
    {
        /// <summary>
        /// Name of navigation property.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Human readable name of navigation path
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Establish cardinality between source and target entity
        /// </summary>
        [DataMember]
        public FieldCardinality SourceCardinality { get; set; }

        /// <summary>
        /// Establish cardinality between target and source entity
        /// </summary>
        [DataMember]
        public FieldCardinality TargetCardinality { get; set; }

        /// <summary>
        /// Key properties in source entity, which identifies one record in target entity
        /// </summary>
        [DataMember]
        public string[] SourceKeyNames { get; set; }

        /// <summary>
        /// Key properties in target entity, which identifies one record in source entity
        /// </summary>
        [DataMember]
        public string[] TargetKeyNames { get; set; }

        /// <summary>
        /// Name of source entity
        /// </summary>
        [DataMember]
        public string SourceEntityName { get; set; }

        /// <summary>
        /// Name of target entity
        /// </summary>
        [DataMember]
        public string TargetEntityName { get; set; }

        /// <summary>
        /// Flag if target is child entity. 
        /// </summary>
        [DataMember]
        public bool IsChild { get; set; }
    }
}
