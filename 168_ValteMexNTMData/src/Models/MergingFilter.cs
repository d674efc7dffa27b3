using System;
using System.Runtime.Serialization;

namespace ValteMex.NTM.Data.Models
{
    /// <summary>
    /// A saved merging filter; the filter is kept as its XML in the MergingFilters table.
    /// </summary>
    [DataContract(Name = "MergingFilter", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class MergingFilter
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid UniqueId { get; set; }
    }
}
