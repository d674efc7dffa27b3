/*
 * Extended key usage choices, each carrying its OID string in a Description attribute.
 */
using System;
using System.ComponentModel;

namespace ValteMex.Orion.Security.Certificates.Models
{
    [Flags]
    public enum EnhancedKeyUsage
    {
        [Description("1.3.6.1.5.5.7.3.1")]
        ServerAuthentication = 0,
        [Description("1.3.6.1.5.5.7.3.2")]
        ClientAuthentication = 1
    }
}
