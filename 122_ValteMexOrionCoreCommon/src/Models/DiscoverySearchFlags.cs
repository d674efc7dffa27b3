/*
 * Search bit flags marked obsolete. Apart from None, each member is a single distinct bit from 0x1
 * to 0x200, and they combine with OR.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
	[Obsolete("Won't be used in new discovery")]
	[Flags]
    public enum DiscoverySearchFlags
    {
		None		= 0x0000,
		NR			= 0x0001,
		Ping		= 0x0002,
		Retrospect	= 0x0004,
		Snmp		= 0x0008,
		Snmpv2c		= 0x0010,
		Snmpv3		= 0x0020,
		Timbuktu	= 0x0040,
		Netbios		= 0x0080,
		Sip			= 0x0100,
		Addc		= 0x0200,
	}	
}
