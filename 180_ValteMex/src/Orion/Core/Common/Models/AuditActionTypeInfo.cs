/*
 * Serializable data contract pairing a numeric action type id with its action type name string.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
	[Serializable]
	[DataContract(Name = "AuditActionTypeInfo", Namespace = "http://schemas.valtemex.com/2008/Core")]
	public class AuditActionTypeInfo
	{
		[DataMember]
		public int ActionTypeId { get; set; }

		[DataMember]
		public string ActionType { get; set; }
	}
}
