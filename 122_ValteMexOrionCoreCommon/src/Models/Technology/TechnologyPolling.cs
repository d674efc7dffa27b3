/*
 * Data contract that shares the TechnologyID member with Technology and adds its own polling ID,
 * display name and integer priority.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Technology
{
    [Serializable]
    [DataContract(Name = "TechnologyPolling", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class TechnologyPolling
    {
        [DataMember]
        public string TechnologyID { get; set; }

        [DataMember]
        public string TechnologyPollingID { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Being an int, it deserializes as zero when absent from the input.
        /// </summary>
        [DataMember]
        public int Priority { get; set; }
    }
}
