/*
 * Bit flags marked obsolete. Apart from None (zero), each member is one distinct bit from 0x1 to
 * 0x20000, so any set of them combines with bitwise OR and tests with HasFlag or a mask.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Flags]
	[Obsolete("Won't be used in new discovery")]
    public enum DiscoveryChangeFlags
    {
		None					= 0x000000,
		AddSubnet				= 0x000001,
		Name					= 0x000002,
		DiscoveryString			= 0x000004,
		DiscoveryFlag			= 0x000008,
		IPAddress				= 0x000010,
		SwitchMorph				= 0x000020,
		AddNode					= 0x000040,
		Icon					= 0x000080,
		EthernetAddr			= 0x000100,
		ResponderKey			= 0x000200,
		Fqdn					= 0x000400,
		Switch					= 0x000800,
		SwitchPort				= 0x001000,
		SwitchToSwitch			= 0x002000,
		NewEtherAddress			= 0x004000,
		Interface				= 0x008000,
		Storage					= 0x010000,
		VMware                 = 0x020000,
	}
}
