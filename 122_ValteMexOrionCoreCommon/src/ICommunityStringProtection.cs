/*
 * Converts SNMP community strings to and from a protected form, either given as raw text or
 * through an SnmpEntry.
 */
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public interface ICommunityStringProtection
    {
        string Protect(string communityString);

        string ProtectCommunityString(SnmpEntry snmpEntry);

        string Unprotect(string protectedCommunityString);

        string UnprotectCommunityString(SnmpEntry snmpEntry);
    }
}
