/*
 * Serializable record for one resolved member of a container: its name, status, URI, entity type
 * and display names, the owning container's ID and its primary ID, plus two string arrays of
 * ancestor display names and details URLs. It holds no logic.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[DataContract(Name = "ContainerMember", Namespace = "http://schemas.valtemex.com/2008/Core")]
	[Serializable]
	public class ContainerMember
	{
		[DataMember]
		public string Name { get; set; }

		[DataMember]
		public int Status { get; set; }

		[DataMember]
		public string MemberUri { get; set; }

		[DataMember]
		public string MemberEntityType { get; set; }

		[DataMember]
		public string EntityName { get; set; }

		[DataMember]
		public string EntityNamePlural { get; set; }

		[DataMember]
		public int ContainerID { get; set; }

		[DataMember]
		public string[] MemberAncestorDisplayNames { get; set; }

		[DataMember]
		public string[] MemberAncestorDetailsUrls { get; set; }

		[DataMember]
		public int MemberPrimaryID { get; set; }
	}
}
