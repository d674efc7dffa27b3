/*
 * Serializable list wrapper: XML root NetObjects with one NetObject element per item, also exposed
 * as a data contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[XmlRoot("NetObjects")]
    [DataContract]
	public class NetObjectTypes
	{
	    [DataMember]
		[XmlElement("NetObject")]
		public List<NetObjectType> Items;
	}
}
