/*
 * Pairs a license name with its version string as a serializable data contract, both sent as data
 * members.
 */
using System;
using ValteMex.Orion.Core.Common.Models;
using System.Runtime.Serialization;


namespace ValteMex.Orion.Module.Models
{
    [DataContract(Name = "AdditionalLicense", Namespace = "http://schemas.valtemex.com/2008/Orion")]
    [Serializable]
    public class AdditionalLicense
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Version { get; set; }
    }    
}
