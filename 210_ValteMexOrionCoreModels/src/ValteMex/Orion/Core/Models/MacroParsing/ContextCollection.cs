using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary>
	/// Several contexts of one entity type (e.g. the SWIS entities a global alert covers), resolved
	/// together by one query over <see cref="EntityType"/>.
	/// </summary>
	[DataContract(Name = "ContextCollection", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ContextCollection : ContextBase
	{
		private List<ContextBase> contexts = new List<ContextBase>();

		[DataMember]
		public string EntityType { get; set; }

		[DataMember]
		public List<ContextBase> Contexts
		{
			get { return contexts ?? (contexts = new List<ContextBase>()); }
			set { contexts = value; }
		}
	}
}
