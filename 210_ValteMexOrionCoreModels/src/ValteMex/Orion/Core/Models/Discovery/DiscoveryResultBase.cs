using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> The result of one discovery run of a profile on a polling engine: the results of its plug-ins. </summary>
	[DataContract(Name = "DiscoveryResultBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class DiscoveryResultBase
	{
		[DataMember]
		public int EngineId { get; set; }

		[DataMember]
		public int ProfileID { get; set; }

		[DataMember]
		public List<DiscoveryPluginResultBase> PluginResults { get; set; } = new List<DiscoveryPluginResultBase>();

		/// <summary> The first plug-in result of the given type, or null. </summary>
		public T GetPluginResultOfType<T>() where T : DiscoveryPluginResultBase
		{
			return PluginResults.OfType<T>().FirstOrDefault();
		}
	}
}
