/*
 * Address family. None is zero, which is the enum's default value.
 */
namespace ValteMex.Netflow.Common
{
    public enum IPVersion
    {
        None = 0,
        IPv4 = 1,
        IPv6 = 2
    }
}
