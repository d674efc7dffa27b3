/*
 * Gives a non-empty interface list a primary entry when none is marked: ordering by address family
 * puts IPv4 (InterNetwork) before IPv6, and the first entry is marked and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Logging;

namespace ValteMex.HighAvailability.Contract.Model
{
    public static class InterfaceInfoExtensions
    {
		private static readonly Log Log = new Log();

        public static void EnsurePrimaryInterface(this IEnumerable<InterfaceInfo> interfacesInfo)
        {
			if (interfacesInfo.Count() > 0)
			{
				if (!interfacesInfo.Any(i => i.InterfaceType == InterfaceTypeEnum.Primary))
				{
					var interfaceInfo = interfacesInfo
										.OrderBy(i => i.IPAddress.AddressFamily)  //IPv4 first
										.First();

					interfaceInfo.InterfaceType = InterfaceTypeEnum.Primary;
					Log.Debug($"Primary IP address was set to '{interfaceInfo.IPAddress}'.");
				}
			} 
        }
    }
}
