using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Events
{
	[DataContract(Name = "GetEventsParameter", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class GetEventsParameter
	{
	}
}
