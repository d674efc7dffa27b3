/*
 * XML root wrapper that serializes a list of IP groups as AddressGroup elements. The enumerable
 * constructor copies the groups into a new list; the parameterless one leaves Groups null until it
 * is set.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

namespace ValteMex.Netflow.Common
{
    [XmlRoot("AddressGroups", Namespace = "http://tempuri.org/IPAddressGroupsSchema.xsd")]
    public sealed class IPAddressGroups
    {
        public IPAddressGroups()
        {
        }

        public IPAddressGroups(IEnumerable<IPAddressGroup> ipGroups)
        {
            Groups = ipGroups.ToList();
        }

        [XmlElement("AddressGroup")]
        public List<IPAddressGroup> Groups { get; set; }
    }
}
