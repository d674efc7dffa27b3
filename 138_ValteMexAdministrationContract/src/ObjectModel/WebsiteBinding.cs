/*
 * Describes one website binding as a data contract in which Protocol and Port are required, while
 * the address, host and certificate fields are optional.
 */
using System.Runtime.Serialization;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [DataContract]
    public class WebsiteBinding
    {
        // http, https
        [DataMember(IsRequired = true)]
        public string Protocol { get; set; }

        // IP address or wildcard
        [DataMember]
        public string IpAddress { get; set; }

        [DataMember(IsRequired = true)]
        public int Port { get; set; }

        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public byte[] CertificateHash { get; set; }

        [DataMember]
        public string CertificateStoreName { get; set; }

        public override string ToString()
        {
            // Null parts print as empty: https on * port 443 with no host gives "https *:443:".
            return $"{Protocol} {IpAddress}:{Port}:{Host}";
        }

    }
}
