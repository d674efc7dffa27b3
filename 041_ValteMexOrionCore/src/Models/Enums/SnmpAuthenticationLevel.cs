/*
 * Three SNMP security levels with explicit integer values 0, 1 and 2.
 */
namespace ValteMex.Orion.Core.Models.Enums
{
    public enum SnmpAuthenticationLevel
    {
        NoAuthNoPriv=0,
        AuthNoPriv=1,
        AuthPriv=2
    }
}
