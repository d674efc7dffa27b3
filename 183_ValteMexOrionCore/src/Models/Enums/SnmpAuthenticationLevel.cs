/*
 * SNMPv3 security levels, ordered 0 to 2 from neither authentication nor privacy to both.
 */
namespace ValteMex.Orion.Core.Models.Enums
{
    public enum SnmpAuthenticationLevel
    {
        NoAuthNoPriv = 0, // http://www.net-snmp.org/docs/man/snmpd.conf.html#lbCF
        AuthNoPriv = 1,  // http://www.net-snmp.org/docs/man/snmpd.conf.html#lbCF
        AuthPriv = 2  // http://www.net-snmp.org/docs/man/snmpd.conf.html#lbCF
    }
}
