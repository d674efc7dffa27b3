/*
 * Option bit flags marked obsolete. Apart from None, each member is one distinct bit from 0x400 to
 * 0x400000, so bits below 0x400 are unassigned.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Flags]
	[Obsolete("Won't be used in new discovery")]
    public enum DiscoveryOptionFlags
    {
		None					= 0x000,
		PrivateNets				= 0x400,
		OneXNets				= 0x800,
		UsePortIndex			= 0x1000,
		UseSyncDns				= 0x2000,
		UseVlanIndexing			= 0x4000,
		MapSwitchPorts			= 0x8000,
        /// <summary>
        /// This member has its own Obsolete attribute, so using it warns apart from the enum-level
        /// attribute.
        /// </summary>
        [Obsolete("Do not use encryption for snmp credentials")]
		EncryptSnmpOutput		= 0x10000,
		CollectStatistics		= 0x20000,
		WriteSnmpIf				= 0x40000,
		CollectIPv6Addresses	= 0x80000,
		SeedRouterInput			= 0x100000,
		CollectStorage			= 0x200000,
        CollectVMware = 0x400000
	}	
}
