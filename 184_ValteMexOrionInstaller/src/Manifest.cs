/*
 * Data contract holding a user ID, an observation timestamp, internal and evaluation flags and a
 * version string. The explicit Namespace sets the XML namespace the serializer writes and expects.
 * CustomerId and RegId may be absent from input without failing deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Installer
{
    #region Copied from ValteMex.OrionImprovement.BusinessLayer.Manifest

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ValteMex.OrionImprovement.BusinessLayer")]
    public class Manifest
    {
        [DataMember] public Guid UserID { get; set; }
        [DataMember] public DateTime ObservationTimestamp { get; set; }
        [DataMember] public bool IsInternal { get; set; }
        [DataMember] public bool IsEval { get; set; }
        [DataMember] public string OrionImprovementVersion { get; set; }
        [DataMember(IsRequired = false)] public string CustomerId { get; set; }
        [DataMember(IsRequired = false)] public string RegId { get; set; }
    }

    #endregion
}
