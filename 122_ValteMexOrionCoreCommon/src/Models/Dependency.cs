using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	/// <summary>
	/// A dependency between a parent and a child entity (Orion.Dependencies), as DependencyProxy
	/// reads and writes it.
	/// </summary>
	[Serializable]
	[DataContract(Name = "Dependency", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class Dependency
	{
		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string ParentUri { get; set; }
		[DataMember]
		public string ChildUri { get; set; }
		[DataMember]
		public DateTime LastUpdateUTC { get; set; }
		[DataMember]
		public bool AutoManaged { get; set; }
		[DataMember]
		public int EngineID { get; set; }
		[DataMember]
		public int Category { get; set; }
		[DataMember]
		public string ParentEntityType { get; set; }
		[DataMember]
		public int ParentNetObjectID { get; set; }
		[DataMember]
		public string ChildEntityType { get; set; }
		[DataMember]
		public int ChildNetObjectID { get; set; }
		[DataMember]
		public bool IncludeInStatusCalculation { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public string Owner { get; set; }
		[DataMember]
		public bool FoundAsAutoManaged { get; set; }
	}
}
