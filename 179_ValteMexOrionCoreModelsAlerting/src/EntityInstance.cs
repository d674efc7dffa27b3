using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Alerting
{
	/// <summary>
	/// Entity instance is serializable object that specifies alert entities in use. ex: Orion.Nodes[345]
	/// </summary>
	[DataContract]
	public class EntityInstance
	{
		/// <summary>
		/// https://monitor-gateway.example:55580/SAMAdminService/Topology/Entities/Orion.Nodes:NodeType=nt-cs_web_http_group   OR Orion.Nodes[500] when local server context
		/// </summary>
		[DataMember]
		public string Uri { get; set; }

		/// <summary>
		/// Human readable instance name
		/// </summary>
		[DataMember]
		public string DisplayName { get; set; }

		/// <summary>
		/// Parameterless constructor for data contract deserialization; Uri stays null.
		/// </summary>
		public EntityInstance()
		{
		}

		/// <summary>
		/// A null or empty uri is rejected because it identifies the instance.
		/// </summary>
		public EntityInstance(string uri)
		{
			if (string.IsNullOrEmpty(uri))
			{
				throw new ArgumentNullException("uri");
			}
			Uri = uri;
		}

		/// <summary>
		/// The same uri check applies; displayName may be null.
		/// </summary>
		public EntityInstance(string uri, string displayName)
		{
			if (string.IsNullOrEmpty(uri))
			{
				throw new ArgumentNullException("uri");
			}
			Uri = uri;
			DisplayName = displayName;
		}
	}
}
