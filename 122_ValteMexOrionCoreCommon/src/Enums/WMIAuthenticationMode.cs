/*
 * Authentication modes for WMI connections, with Default as zero.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum WMIAuthenticationMode
    {
        Default,
        KerberosPreferred,
        KerberosStrict,
    }
}
