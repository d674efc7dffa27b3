/*
 * Outcome codes for core service calls as a data contract enum in the Core namespace; Ok, the
 * first member, is 0.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
	[DataContract
		(Name  = "CoreResultCode", 
		 Namespace = "http://schemas.valtemex.com/2008/Core")]
	public enum CoreResultCode
	{
		[EnumMember] Ok,
		[EnumMember] UIError,
		[EnumMember] LogicError,
		[EnumMember] SecurityError,
		[EnumMember] InternalError,
		[EnumMember] ServerBusy
	}
}
