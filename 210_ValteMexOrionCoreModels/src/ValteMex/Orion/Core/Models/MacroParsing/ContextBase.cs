using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> One piece of context data held by a <see cref="MacroContext"/>. </summary>
	[DataContract(Name = "ContextBase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public abstract class ContextBase
	{
	}
}
