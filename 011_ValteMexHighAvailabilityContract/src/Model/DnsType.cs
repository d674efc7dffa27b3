/*
 * Names three DNS server kinds, numbered 0 to 2 explicitly.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
    public enum DnsType
    {
        Microsoft = 0,
        BIND = 1,
        Other = 2,
    }
}
