using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models
{
	/// <summary> A SWIS query with its parameters, e.g. the query that selects the objects in an alert's scope. </summary>
	[DataContract(Name = "QueryResult", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class QueryResult
	{
		[DataMember]
		public string Query { get; set; }

		[DataMember]
		public Dictionary<string, object> Parameters { get; set; }
	}
}
