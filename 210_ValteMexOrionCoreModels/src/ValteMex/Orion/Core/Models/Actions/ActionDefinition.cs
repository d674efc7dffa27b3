using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Actions
{
	[DataContract(Name = "ActionDefinition", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class ActionDefinition
	{
	}
}
