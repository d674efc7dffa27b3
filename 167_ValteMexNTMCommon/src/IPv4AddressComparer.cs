using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace ValteMex.NTM.Common
{
	/// <summary>
	/// Comparer for special ordering of ipv4 addresses
	/// for displaying the address in intuitive order 
	/// for user: for example 192.168.110.13 -> 192.168.110.129 ->192.168.110.200 instead of by netadress
	/// decreasing of ip-address (from left to right) has less importance in ordering result
	/// </summary>
	public class IPv4AddressComparer : IComparer<IPAddress>
	{
		/// <summary>
		/// Compare the addresses for displaying the adresses in intuitive order 
		/// </summary>
		public int Compare(IPAddress x, IPAddress y)
		{
			uint addressX = BitConverter.ToUInt32(Enumerable.Reverse(x.GetAddressBytes()).ToArray(), 0);
			uint addressY = BitConverter.ToUInt32(Enumerable.Reverse(y.GetAddressBytes()).ToArray(), 0);
			if (addressX != addressY)
				return (addressX > addressY) ? 1 : -1;
			return 0;
		}
	}
}
