using System;
using System.Collections.Generic;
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

        /// <summary>
        /// The node property the filter matches on, and the values of it that pass.
        /// </summary>
        [DataMember]
        public MergeFilterGroupBy GroupBy { get; set; }

        [DataMember]
        public List<string> Options { get; set; }
    }
}
