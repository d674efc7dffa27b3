using System.Net;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.NTM.Common
{
    /// <summary>
    /// Address tests on a discovery subnet.
    /// </summary>
    public static class SubnetExtensions
    {
        /// <summary>
        /// Whether an IPv4 address lies in the subnet.
        /// </summary>
        public static bool AdressInSubnet(this Subnet subnet, IPAddress address)
        {
            IPAddress start;
            IPAddress end;
            Helpers.SubnetHelper.GetStartEndAddressForSubnet(subnet, out start, out end);
            var comparer = new IPv4AddressComparer();
            return comparer.Compare(start, address) <= 0 && comparer.Compare(address, end) <= 0;
        }
    }
}
