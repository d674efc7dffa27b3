using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace ValteMex.Licensing.Gen4.Models
{
    /// <summary>
    /// Code handed out when an export completes; the importing store gives it back to finish the import.
    /// </summary>
    [DataContract(Namespace = "http://www.valtemex.com/2016/licensing")]
    public class ExportCode
    {
        [IgnoreDataMember]
        public XmlElement Node { get; set; }

        [DataMember]
        public long Ticks { get; set; }

        [DataMember]
        public Guid Id { get; set; }

        [DataMember]
        public uint Code { get; set; }

        [DataMember]
        public List<byte[]> Keys { get; set; }
    }
}
