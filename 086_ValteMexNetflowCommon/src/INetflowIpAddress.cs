/*
 * Internal IP address abstraction: version, formatting, the address split into two 64-bit halves,
 * and ordering comparisons against another address.
 */
namespace ValteMex.Netflow.Common
{
    internal interface INetflowIpAddress
    {
        IPVersion Version { get; }
        string ToString(string fmt);

        ulong LowPart { get; }
        ulong HighPart { get; }

        bool LessThan(INetflowIpAddress ip);
        bool LessThanEqual(INetflowIpAddress ip);
        bool GreaterThan(INetflowIpAddress ip);
        bool GreaterThanEqual(INetflowIpAddress ip);
    }
}
