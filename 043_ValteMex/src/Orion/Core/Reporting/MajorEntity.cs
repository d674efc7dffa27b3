using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Reporting
{
    /// <summary>
    /// Represents entity source / master type object for a query
    /// </summary>
    [DataContract]
    public class MajorEntity
    {
        /// <summary>
        /// Serialized by data contract. Name holds the entity's full name, which is the key GetItem
        /// accepts.
        /// </summary>
        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DisplayNamePlural { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
