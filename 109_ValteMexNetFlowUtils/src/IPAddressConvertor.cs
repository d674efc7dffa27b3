using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace ValteMex.Netflow.Utils
{
	/// <summary>
	/// IPv4 addresses as the flow storage keeps them: the sort key is the address as one unsigned
	/// number in network order ("10.0.0.1" is "167772161"), stored as a 32-bit int.
	/// </summary>
	public static class IPAddressConvertor
	{
		/// <summary>
		/// Throws FormatException or OverflowException unless the text is four dotted octets.
		/// </summary>
		public static string IPSortFromIP(string ip)
		{
			string[] octets = ip.Trim().Split('.');
			if (octets.Length != 4)
				throw new FormatException(string.Format("'{0}' is not an IPv4 address.", ip));

			long sort = 0;
			foreach (string octet in octets)
				sort = (sort << 8) | byte.Parse(octet, NumberStyles.None, CultureInfo.InvariantCulture);

			return sort.ToString(CultureInfo.InvariantCulture);
		}

		public static int IPAddressLongToInt(long ip)
		{
			return unchecked((int)ip);
		}

		/// <summary> A sort key: the IPv4 address as one unsigned decimal number. </summary>
		public static readonly Regex IPSortRegex = new Regex(@"^\d{1,10}$", RegexOptions.Compiled);

		/// <summary> Four dotted decimal octets. </summary>
		public static readonly Regex IPRegex = new Regex(@"^(25[0-5]|2[0-4]\d|1?\d?\d)(\.(25[0-5]|2[0-4]\d|1?\d?\d)){3}$", RegexOptions.Compiled);

		/// <summary> Hexadecimal groups separated by colons, "::" for a run of zero groups, an IPv4 tail allowed. </summary>
		public static readonly Regex IPv6Regex = new Regex(@"^[0-9A-Fa-f]{0,4}(:[0-9A-Fa-f]{0,4}){1,7}(:(\d{1,3}\.){3}\d{1,3})?$", RegexOptions.Compiled);

		/// <summary>
		/// The inverse of IPSortFromIP; throws FormatException or OverflowException unless the
		/// key is a number of at most 32 bits.
		/// </summary>
		public static string IPFromIPSort(string ipSort)
		{
			return IpV4ToString(uint.Parse(ipSort.Trim(), NumberStyles.None, CultureInfo.InvariantCulture));
		}

		/// <summary> The inverse of IPAddressLongToInt: the stored int read back as the unsigned address. </summary>
		public static long IPv4IntToLong(int ip)
		{
			return unchecked((uint)ip);
		}

		public static string IpV4ToString(uint ip)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", ip >> 24, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF);
		}

		/// <summary> The shortest IPv6 form ("::" for the longest run of zero groups). </summary>
		public static string IpV6ToString(ulong high, ulong low)
		{
			return new IPAddress(GetIpV6Bytes(high, low)).ToString();
		}

		/// <summary> All eight groups, four hexadecimal digits each. </summary>
		public static string IpV6ToStringNotAbbreviated(ulong high, ulong low)
		{
			byte[] bytes = GetIpV6Bytes(high, low);
			return string.Join(":", Enumerable.Range(0, 8).Select(i => ((bytes[2 * i] << 8) | bytes[2 * i + 1]).ToString("x4", CultureInfo.InvariantCulture)));
		}

		private static byte[] GetIpV6Bytes(ulong high, ulong low)
		{
			var bytes = new byte[16];
			for (int i = 0; i < 8; i++)
			{
				bytes[7 - i] = (byte)(high >> (8 * i));
				bytes[15 - i] = (byte)(low >> (8 * i));
			}
			return bytes;
		}

		/// <summary>
		/// The first and last IPv4 address (as numbers) of the subnet of the given address and
		/// prefix length; throws FormatException for an address that is not IPv4 and
		/// ArgumentOutOfRangeException for a prefix outside 0..32.
		/// </summary>
		public static void SplitAndValidateCidr(string address, short cidr, out long low, out long high)
		{
			if (cidr < 0 || cidr > 32)
				throw new ArgumentOutOfRangeException("cidr", cidr, "The prefix length of an IPv4 subnet is 0 to 32.");

			long ip = long.Parse(IPSortFromIP(address), CultureInfo.InvariantCulture);
			long mask = cidr == 0 ? 0 : (0xFFFFFFFFL << (32 - cidr)) & 0xFFFFFFFFL;
			low = ip & mask;
			high = low | (~mask & 0xFFFFFFFFL);
		}
	}
}
