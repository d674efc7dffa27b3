/*
 * Flags enum of package types. AllPollers (7) equals Free | Poller | Full, that is 1 + 2 + 4, and
 * Undefined is zero, so it carries no bits.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.JobEngine
{
	[DataContract(Name="PackageType", Namespace=JobEngineConstants.ContractsNamespace2007)]
    [Flags]
    public enum PackageType
	{
		[EnumMember]
        Undefined = 0,
        [EnumMember]
        Free = 1,
        [EnumMember]
        Poller = 2,
        [EnumMember]
        Full = 4,
        [EnumMember]
        AllPollers = 7
	}
}
