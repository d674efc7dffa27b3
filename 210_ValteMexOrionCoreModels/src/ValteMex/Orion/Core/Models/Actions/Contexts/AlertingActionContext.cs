using System;
using ValteMex.Orion.Core.Models.MacroParsing;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Models.Actions.Contexts
{
	[DataContract(Name = "AlertingActionContext", Namespace = "http://schemas.valtemex.com/2008/Orion")]
	[Serializable]
	public class AlertingActionContext : ActionContextBase
	{
		[DataMember]
		public int AlertObjectId { get; set; }

		[DataMember]
		public AlertingContext AlertContext { get; set; }
	}
}
