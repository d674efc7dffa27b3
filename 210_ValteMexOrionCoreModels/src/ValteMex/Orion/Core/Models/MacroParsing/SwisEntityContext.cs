using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// The SWIS entity a message is about: its type (e.g. "Orion.Nodes"), its URI and the property
	/// values already known, which plug-ins use before querying SWIS.
	/// </summary>
	[DataContract(Name = "SwisEntityContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class SwisEntityContext : ContextBase
	{
		[DataMember]
		public string EntityType { get; set; }

		[DataMember]
		public string EntityUri { get; set; }

		[DataMember]
		public Dictionary<string, object> EntityProperties { get; set; }
	}
}
