using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.MacroParsing
{
	/// <summary> Asks for the generic macros (date and time) that need no object. </summary>
	[DataContract(Name = "GenericContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class GenericContext : ContextBase
	{
	}
}
