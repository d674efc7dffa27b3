/*
 * Caches IP parsing, subnet creation and address-membership checks in static state shared by every
 * caller in the process. CreateSubnet keeps each Subnet in a dictionary keyed by its input text,
 * with no expiry. Address parsing, subnet membership and dashed-range membership each use their
 * own MemoryCache with a one-hour sliding expiration. The two membership checks build a text key
 * from their inputs and return a stored result when one exists; otherwise they compute the result,
 * store it and return it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Net;
using System.Runtime.Caching;

using ValteMex.Common.Net;
using ValteMex.Orion.Core.Models.Discovery;

namespace ValteMex.Orion.LogMgmt.Common
{
    public static class IpAndSubnetHelpers
    {
        private const string FiveMegabytesString = "5000000";

        private static readonly NameValueCollection FiveMegabyteNameValueCollection = new NameValueCollection
        {
            {
                "cacheMemoryLimitMegabytes", FiveMegabytesString
            }
        };

        /// <summary>
        /// One policy object is reused for every entry; because the expiration slides, an entry is
        /// dropped only after an hour passes without it being read.
        /// </summary>
        private static readonly CacheItemPolicy OneHourSlidingCacheItemPolicy = new CacheItemPolicy
        {
            SlidingExpiration = TimeSpan.FromHours(1),
        };

        internal static readonly ConcurrentDictionary<string, Subnet> subnetCache = new ConcurrentDictionary<string, Subnet>(StringComparer.InvariantCulture);

        private static readonly MemoryCache IpInRangeCache = new MemoryCache("ValteMex.Orion.LogMgmt.Common.ipInRangeCache", FiveMegabyteNameValueCollection);
        private static readonly MemoryCache IpInSubnetMemoryCache = new MemoryCache("ValteMex.Orion.LogMgmt.Common.ipInSubnetMemoryCache", FiveMegabyteNameValueCollection);
        private static readonly MemoryCache IpMemoryCache = new MemoryCache("ValteMex.Orion.LogMgmt.Common.ipMemoryCache", FiveMegabyteNameValueCollection);

        public static Subnet CreateSubnet(string cidrOrMaskAddress)
        {
            // When several threads ask for a new key at once, the factory may run more than once,
            // but GetOrAdd stores and returns a single result.
            return subnetCache.GetOrAdd(cidrOrMaskAddress, id =>
           {
               string[] parts = cidrOrMaskAddress?.Split('/');
               if (parts == null || parts.Length != 2)
               {
                   return null;
               }

               IPHelper.ParseCIDRMaskString(cidrOrMaskAddress, out IPAddress ipAddress, out IPAddress mask);

               // CIDR notation
               if (mask != null)
               {
                   // When the parser returns a mask, the Subnet gets the parsed address and mask
                   // written out as text rather than the input halves.
                   return new Subnet(ipAddress.ToString(), mask.ToString());
               }

               // Classful or fixed mask notation
               return new Subnet(parts[0], parts[1]);
           });
        }

        public static bool AddressInSubnet(Subnet subnet, IPAddress targetIpAddress)
        {
            if (subnet == null)
            {
                throw new ArgumentNullException(nameof(subnet));
            }

            if (targetIpAddress == null)
            {
                throw new ArgumentNullException(nameof(targetIpAddress));
            }

            // The key joins the subnet's address, its mask and the target, so one target gets a
            // separate entry for each subnet.
            string containsKey = GetSubnetContainsKey(subnet, targetIpAddress);
            CacheItem value = IpInSubnetMemoryCache.GetCacheItem(containsKey);
            if (value != null)
            {
                return (bool)value.Value;
            }

            bool retVal = subnet.AdressInSubnet(targetIpAddress);

            IpInSubnetMemoryCache.Add(containsKey, retVal, OneHourSlidingCacheItemPolicy);
            return retVal;
        }

        public static IPAddress GetIpAddressFromString(string ipAddress)
        {
            CacheItem value = IpMemoryCache.GetCacheItem(ipAddress);
            if (value != null)
            {
                return value.Value as IPAddress;
            }

            IPAddress retVal;
            IPAddress.TryParse(ipAddress, out retVal);

            // Failed parses are not stored, so an unparseable string is parsed again on every call
            // and returns null each time.
            if (retVal != null)
            {
                IpMemoryCache.Add(ipAddress, retVal, OneHourSlidingCacheItemPolicy);
            }

            return retVal;
        }

        public static bool IsIpAddressInRange(string from, string to, IPAddress targetIpAddress)
        {
            string rangeString = from + "-" + to;
            string containsKey = GetInRangeContainsKey(rangeString, targetIpAddress);
            CacheItem value = IpInRangeCache.GetCacheItem(containsKey);
            if (value != null)
            {
                return (bool)value.Value;
            }

            IPHelper.GetIPsFromDashedRange(rangeString, out IPAddressRange ipRange);

            // The target must pass VerifyIncreasingRange against the range start and then against
            // the range end, so it must lie between them in the order that helper checks.
            bool retVal = IPHelper.VerifyIncreasingRange(ipRange.From, targetIpAddress) && IPHelper.VerifyIncreasingRange(targetIpAddress, ipRange.To);

            IpInRangeCache.Add(containsKey, retVal, OneHourSlidingCacheItemPolicy);
            return retVal;
        }

        private static string GetSubnetContainsKey(Subnet subnet, IPAddress targetIpAddress)
        {
            return $"{subnet.SubnetIP},{subnet.SubnetMask}:{targetIpAddress}";
        }

        private static string GetInRangeContainsKey(string dashedRange, IPAddress targetIpAddress)
        {
            return $"{dashedRange}:{targetIpAddress}";
        }
    }
}
