/*
 * Carries a schedule's name, description, action titles and frequency title as data-contract
 * string members with no defaults, so unset values stay null.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = "ScheduleInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ScheduleInfo
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ActionTitles { get; set; }
        
        [DataMember]
        public string FrequencyTitle { get; set; }
    }
}
