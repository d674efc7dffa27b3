using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.WebIntegration
{
	[DataContract(Name = "SupportCase", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class SupportCase
	{
	}
}
