using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Interfaces;

namespace ValteMex.Orion.Core.Models.DiscoveredObjects
{
	/// <summary> Base of the objects that discovery plug-ins report. </summary>
	[DataContract(Name = "DiscoveredObjectBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class DiscoveredObjectBase : IDiscoveredObject
	{
		protected DiscoveredObjectBase()
		{
		}

		/// <summary> Copies the state held by the base (the selection). </summary>
		protected DiscoveredObjectBase(DiscoveredObjectBase obj)
		{
			IsSelected = obj.IsSelected;
		}

		[DataMember]
		public bool IsSelected { get; set; }

		public abstract string DisplayName { get; }

		public abstract bool IsChildOf(IDiscoveredObject parent);

		public abstract bool IsListedAsResource { get; }

		public abstract bool IsRootObject { get; }
	}
}
