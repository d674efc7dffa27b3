/*
 * Page kinds as a data contract enum in the Core schema namespace, with All as the default value
 * 0.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common
{
	[DataContract
		(Name  = "CorePageType", 
		 Namespace = "http://schemas.valtemex.com/2008/Core")]
	public enum CorePageType
	{
		[EnumMember] All,
		[EnumMember] Alerts,
		[EnumMember] SysLog,
		[EnumMember] Traps,
		[EnumMember] Events
	}
}
