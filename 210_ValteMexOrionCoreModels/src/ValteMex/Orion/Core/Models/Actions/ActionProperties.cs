using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Actions
{
	/// <summary> The name/value properties of an alert action. </summary>
	[CollectionDataContract(Name = "ActionProperties", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ActionProperties : List<ActionProperty>
	{
	}

	[DataContract(Name = "ActionProperty", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ActionProperty
	{
		[DataMember]
		public string PropertyName { get; set; }

		[DataMember]
		public string PropertyValue { get; set; }
	}
}
