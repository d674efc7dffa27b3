using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Actions.Contexts
{
	[DataContract(Name = "ActionContextBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class ActionContextBase
	{
	}
}
