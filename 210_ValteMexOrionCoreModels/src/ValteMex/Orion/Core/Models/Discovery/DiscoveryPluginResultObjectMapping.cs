using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary>
	/// Translates the ids of objects of another scan (by object type, e.g. "N" for nodes) to the
	/// ids they have in the result being merged into.
	/// </summary>
	[DataContract(Name = "DiscoveryPluginResultObjectMapping", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryPluginResultObjectMapping
	{
		[DataMember]
		public List<MappedObjectInfo> MappedObjects { get; set; } = new List<MappedObjectInfo>();

		/// <summary> The mapping of the object, or null when it has none. </summary>
		public MappedObjectInfo GetMappedObjectInfo(string objectType, int originalId)
		{
			return MappedObjects.FirstOrDefault(m =>
				string.Equals(m.ObjectType, objectType, StringComparison.OrdinalIgnoreCase) && m.OriginalId == originalId);
		}
	}

	[DataContract(Name = "MappedObjectInfo", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class MappedObjectInfo
	{
		[DataMember]
		public string ObjectType { get; set; }

		[DataMember]
		public int OriginalId { get; set; }

		/// <summary> The id in the result merged into. </summary>
		[DataMember]
		public int Id { get; set; }
	}
}
