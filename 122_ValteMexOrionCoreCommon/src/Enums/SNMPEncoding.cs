/*
 * SNMP text encoding choice; Auto is 0, the default value.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum SNMPEncoding
{
	Auto,
	ASCII,
	UTF8
}
