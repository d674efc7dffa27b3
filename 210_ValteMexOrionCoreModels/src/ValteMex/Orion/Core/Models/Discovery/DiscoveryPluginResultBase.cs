using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.Discovery
{
	/// <summary> What one discovery plug-in found in one scan. </summary>
	[DataContract(Name = "DiscoveryPluginResultBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class DiscoveryPluginResultBase
	{
		protected DiscoveryPluginResultBase()
		{
		}

		protected DiscoveryPluginResultBase(DiscoveryPluginResultBase result)
		{
		}

		public abstract string PluginShortName { get; }

		/// <summary> The objects of the result, for the discovery result tree. </summary>
		public abstract IEnumerable<IDiscoveredObject> GetDiscoveredObjects();

		/// <summary> A copy that keeps what the selection of the objects asks to import; the base keeps all. </summary>
		public virtual DiscoveryPluginResultBase GetFilteredPluginResult()
		{
			return this;
		}
	}
}
