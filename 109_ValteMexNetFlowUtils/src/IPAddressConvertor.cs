using System;
using System.Globalization;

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
	}
}
