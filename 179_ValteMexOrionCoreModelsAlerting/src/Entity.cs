using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Alerting
{
	[DataContract]
	public class Entity
	{
		/// <summary>
		/// Name of entity. Ex: Orion.Nodes
		/// </summary>
		[DataMember]
		public string FullName { get; set; }

		/// <summary>
		/// Human readable entity name.
		/// </summary>
		[DataMember]
		public string DisplayName { get; set; }

		/// <summary>
		/// (optional) Object type. This attribute is used for overview dialogs.
		/// </summary>
		[DataMember]
		public string ObjectType { get; set; }

		/// <summary>
		/// Marks an entity to be recommended in selection lists.
		/// </summary>
		[DataMember]
		public bool Recommended { get; set; }
	}
}
