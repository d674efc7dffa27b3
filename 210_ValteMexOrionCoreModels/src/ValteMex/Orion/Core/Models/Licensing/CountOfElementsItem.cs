using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Licensing
{
	[DataContract(Name = "CountOfElementsItem", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class CountOfElementsItem
	{
		[DataMember]
		public int EngineId { get; set; }

		[DataMember]
		public int Count { get; set; }
	}
}
