/*
 * Data contract pairing an element type and its display name with a query string, carried over WCF
 * as ElementCountQuery.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Namespace = "http://schemas.valtemex.com/2008/Core", Name = "ElementCountQuery")]
	public class ElementCountQuery
	{
		[DataMember]
		public string ElementType { get; set; }

		[DataMember]
		public string Query { get; set; }

		[DataMember]
		public string ElementDisplayName { get; set; }
	}
}
