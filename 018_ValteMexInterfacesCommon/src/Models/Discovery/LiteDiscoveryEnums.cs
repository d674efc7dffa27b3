/*
 * Declares two data-contract enums, a lite discovery result code and a choice of pollers to add,
 * so both can be sent through the service contract.
 */
using System;
using System.Runtime.Serialization;
using ValteMex.Orion.Core.Models.Enums;

namespace ValteMex.Interfaces.Common.Models.Discovery
{
	[Serializable]
	[DataContract(Namespace = Strings.ServiceNamespace, Name = "LiteDiscoveryResultCode")]
	public enum LiteDiscoveryResultCode
	{
		[EnumMember]
		Succeed = 0,
		[EnumMember]
		InvalidNode = 1,
		[EnumMember]
		GenericError = 2
	}

	/// <summary>
	/// Members take implicit values 0, 1 and 2 in declaration order, so reordering them changes the
	/// serialized numbers.
	/// </summary>
	[Serializable]
	[DataContract(Namespace = Strings.ServiceNamespace, Name = "AddPollers")]
	public enum AddPollers
	{
		[EnumMember]
		AddDefaultPollers,

		[EnumMember]
		AddNoPollers,

		[EnumMember]
		EnabledWithStatHistory
	}
}
