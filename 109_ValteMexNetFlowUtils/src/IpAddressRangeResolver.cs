/*
 * Lists every IPv4 address from a start address to an end address inclusive. Each address is
 * turned into a big-endian uint, the loop counts through that range, and each number is flipped
 * back into the byte order IPAddress expects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace ValteMex.Netflow.Utils
{
    public static class IpAddressRangeResolver
    {
        public static IEnumerable<IPAddress> GetIPRange(IPAddress startIP, IPAddress endIP)
        {
            var sIP = ipToUint(startIP.GetAddressBytes());
            var eIP = ipToUint(endIP.GetAddressBytes());

            for (var ip = sIP; ip <= eIP; ip++)
            {
                yield return new IPAddress(reverseBytesArray(ip));
                // Stops before ip++ can wrap: if eIP is uint.MaxValue, the loop would otherwise
                // restart at 0 and never end.
                if (ip == eIP) break;
            }
        }

        private static uint reverseBytesArray(uint ip)
        {
            // On a little-endian machine this swaps 0xC0A8010A to 0x0A01A8C0, whose in-memory
            // bytes are 192.168.1.10.
            return (uint)BitConverter.ToInt32(Enumerable.Reverse(BitConverter.GetBytes(ip)).ToArray(), 0);
        }

        private static uint ipToUint(byte[] ipBytes)
        {
            var converter = new ByteConverter();
            uint ipUint = 0;
            var pow = 24;

            foreach (var ipByte in ipBytes)
            {
                if (ipUint == 0)
                {
                    ipUint = (uint)converter.ConvertTo(ipByte, typeof(uint)) << pow;
                    pow -= 8;
                }
                else
                {
                    if (pow >= 8)
                    {
                        ipUint += (uint)converter.ConvertTo(ipByte, typeof(uint)) << pow;
                    }
                    else
                    {
                        ipUint += (uint)converter.ConvertTo(ipByte, typeof(uint));
                    }

                    pow -= 8;
                }
            }

            return ipUint;
        }
    }
}
