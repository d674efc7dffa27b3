/*
 * Data contract holding three string members: TechnologyID, DisplayName and TargetEntity. It is
 * marked for both DataContract serialization and classic [Serializable] runtime serialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Technology
{
    [Serializable]
    [DataContract(Name = "Technology", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    public class Technology
    {
        [DataMember]
        public string TechnologyID { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string TargetEntity { get; set; }
    }
}
