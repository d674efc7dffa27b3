/*
 * Regex for a dotted four-octet IPv4 address, each octet 0 to 255.
 */
namespace ValteMex.Orion.TopologyDiagnostics.Helpers
{
    public static class TopologyTestsConstants
    {
        public static readonly string IpAddressTemplate =
        @"^((25[0-5]|(2[0-4]|1\d|[1-9]|)\d)(\.(?!$)|$)){4}$";
    }
}
