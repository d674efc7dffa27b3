/*
 * Resolves host names and addresses through three paths: the managed Dns.GetHostEntry call, which
 * logs and swallows every failure; the Winsock gethostbyname and gethostbyaddr calls, whose native
 * hostent result NativeToHostEntry copies into an IPHostEntry; and a PTR query through the Windows
 * DNS API. GetIPv4HostEntry picks the path. A parsed address goes to gethostbyaddr when useNetbios
 * is true and to ReverseLookup otherwise, while text that is not an address goes to gethostbyname.
 * ReverseLookup builds the reverse-zone name with IPAddressToDnsName, queries it, reads the host
 * name from the first returned record and frees the record list in a finally block. Apart from the
 * logger, no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using ValteMex.Logging;

namespace ValteMex.Netflow.Utils
{
	public class DNSResolveHelper
	{
		/// <summary>
		/// The members take the implicit values 0, 1 and 2 in declaration order, and
		/// DnsRecordListFree receives that integer, so reordering them changes what native code is
		/// told to free.
		/// </summary>
		private enum DNS_FREE_TYPE
		{
			DnsFreeFlatDnsFreeFlatThe,
			DnsFreeRecordList,
			DnsFreeParsedMessageFields
		}

		/// <summary>
		/// Marshal.PtrToStructure reads this from the start of the DnsQuery result buffer, but only
		/// pHostName is used, so the fields before it must keep their order and sizes for its
		/// offset to line up.
		/// </summary>
		private struct PtrRecord
		{
			// Represents the IntPtr - pointer to the next variable 
			public IntPtr pNext;

			// Represents the DNS query for the reverse lookup. 
			public string pName; 
			public short wType;
			public short wDataLength;
			public int flags;
			public int dwTtl;
			public int dwReserved;

			// Pointer to the resulting hostname
			public IntPtr pHostName;
		};

		private enum QueryTypes
		{
			DNS_TYPE_PTR = 0xc
		}

		/// <summary>
		/// These flag values pass unchanged to DnsQuery, and the public ReverseLookup overloads
		/// only ever pass DNS_QUERY_BYPASS_CACHE.
		/// </summary>
		private enum QueryOptions
		{
			DNS_QUERY_ACCEPT_TRUNCATED_RESPONSE = 0x1,
			DNS_QUERY_BYPASS_CACHE = 0x8,
			DNS_QUERY_DONT_RESET_TTL_VALUES = 0x100000,
			DNS_QUERY_NO_HOSTS_FILE = 0x40,
			DNS_QUERY_NO_LOCAL_NAME = 0x20,
			DNS_QUERY_NO_NETBT = 0x80,
			DNS_QUERY_NO_RECURSION = 0x4,
			DNS_QUERY_NO_WIRE_QUERY = 0x10,
			DNS_QUERY_RESERVED = -16777216,
			DNS_QUERY_RETURN_MESSAGE = 0x200,
			DNS_QUERY_STANDARD = 0x0,
			DNS_QUERY_TREAT_AS_FQDN = 0x1000,
			DNS_QUERY_USE_TCP_ONLY = 0x2,
			DNS_QUERY_WIRE_ONLY = 0x100
		}
		
		private static readonly Log log = new Log();

		/// <summary>
		/// This is the managed mirror of the Winsock hostent record. h_aliases and h_addr_list
		/// point to pointer arrays ended by a null pointer, and h_length is the byte size of each
		/// address.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct hostent
		{
			public IntPtr h_name;
			public IntPtr h_aliases;
			public short h_addrtype;
			public short h_length;
			public IntPtr h_addr_list;
		}

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern IntPtr gethostbyaddr([In] ref int addr, [In] int len, [In] ProtocolFamily type);

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern IntPtr gethostbyname([In] string host);

		[DllImport("ws2_32.dll", SetLastError = true, CharSet = CharSet.Ansi)]
		internal static extern SocketError getnameinfo([In] byte[] sa, [In] int salen, [In] [Out] StringBuilder host, [In] int hostlen, [In] [Out] StringBuilder serv, [In] int servlen, [In] int flags);

		/// <summary>
		/// VBByRefStr passes pszName as a by-ref string, and ppQueryResults receives a record list
		/// that the caller frees with DnsRecordListFree. A return value of 0 means success.
		/// </summary>
		[DllImport("dnsapi", EntryPoint = "DnsQuery_W", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true)]
		private static extern int DnsQuery([MarshalAs(UnmanagedType.VBByRefStr)]
			ref string pszName, QueryTypes wType, QueryOptions options, int aipServers, ref IntPtr ppQueryResults, int pReserved);

		[DllImport("dnsapi", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern void DnsRecordListFree(IntPtr pRecordList, DNS_FREE_TYPE FreeType);

		/// <summary>
		/// Any exception from Dns.GetHostEntry becomes a null result that is only logged at debug
		/// level, so callers must check for null.
		/// </summary>
		public static IPHostEntry GetIPHostEntry(string hostnameOrAddress)
		{
			IPHostEntry result = null;
			try
			{
				result = Dns.GetHostEntry(hostnameOrAddress);
			}
			catch (ArgumentNullException ex)
			{
				log.Debug("Couldn't resolve - empty string.", ex);
			}
			catch (ArgumentOutOfRangeException ex)
			{
				log.Debug("Couldn't resolve - hostname longer than max alowed length. Hostname: " + hostnameOrAddress + ".", ex);
			}
			catch (SocketException ex)
			{
				log.Debug("Couldn't resolve - socket error occured when contacting DNS server.", ex);
			}
			catch (Exception exception)
			{
				log.Debug("Couldn't resolve.", exception);
			}
			return result;
		}

		/// <summary>
		/// Rejects null, non-IPv4 and IPAddress.Any. With useNetbios it asks gethostbyaddr.
		/// Otherwise it does a PTR lookup, which throws NotSupportedException off Windows NT, and
		/// falls back to the address text when no name comes back. That branch yields one address
		/// and no aliases.
		/// </summary>
		public static IPHostEntry GetIPv4HostEntry(IPAddress address, bool useNetbios)
		{
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			if (address.AddressFamily != AddressFamily.InterNetwork)
			{
				throw new ArgumentException("Please use Dns.GetHostEntry() for IPv6 addresses.");
			}
			if (address.Equals(IPAddress.Any))
			{
				throw new ArgumentException("address cannot be IPAddress.Any");
			}
			IPHostEntry iPHostEntry;
			if (useNetbios)
			{
				iPHostEntry = InternalGetHostByAddress(address);
			}
			else
			{
				iPHostEntry = new IPHostEntry();
				iPHostEntry.HostName = ReverseLookup(address);
				if (string.IsNullOrEmpty(iPHostEntry.HostName))
				{
					iPHostEntry.HostName = address.ToString();
				}
				iPHostEntry.Aliases = new string[0];
				iPHostEntry.AddressList = new IPAddress[1] { address };
			}
			return iPHostEntry;
		}

		/// <summary>
		/// An IPv6 literal also parses as an address, so it reaches the address overload and fails
		/// its IPv4 check with ArgumentException.
		/// </summary>
		public static IPHostEntry GetIPv4HostEntry(string hostNameOrAddress, bool useNetbios)
		{
			if (hostNameOrAddress == null)
			{
				throw new ArgumentNullException("hostNameOrAddress");
			}
			if (IPAddress.TryParse(hostNameOrAddress, out var address))
			{
				return GetIPv4HostEntry(address, useNetbios);
			}
			return InternalGetHostByName(hostNameOrAddress);
		}

		private static IPHostEntry InternalGetHostByName(string hostName)
		{
			// Names longer than 126 characters are refused before any native call.
			if (hostName.Length > 126)
			{
				throw new ArgumentOutOfRangeException("String hostname too long");
			}
			IPHostEntry iPHostEntry;
			IntPtr intPtr = gethostbyname(hostName);
			if (intPtr == IntPtr.Zero)
			{
				// gethostbyname gave no entry. Such input is accepted only if it is itself address
				// text, which is then returned as its own host name; anything else throws
				// SocketException.
				if (!IPAddress.TryParse(hostName, out var address))
				{
					throw new SocketException();
				}
				iPHostEntry = new IPHostEntry();
				iPHostEntry.HostName = address.ToString();
				iPHostEntry.Aliases = new string[0];
				iPHostEntry.AddressList = new IPAddress[1] { address };
				return iPHostEntry;
			}
			iPHostEntry = NativeToHostEntry(intPtr);
			return iPHostEntry;
		}

		private static IPHostEntry InternalGetHostByAddress(IPAddress address)
		{
			if (address.AddressFamily == AddressFamily.InterNetworkV6)
			{
				throw new ArgumentException("Unsupported Protocol");
			}
			int addr = BitConverter.ToInt32(address.GetAddressBytes(), 0);
			IntPtr intPtr = gethostbyaddr(ref addr, Marshal.SizeOf(typeof(int)), ProtocolFamily.InterNetwork);
			if (intPtr != IntPtr.Zero)
			{
				return NativeToHostEntry(intPtr);
			}
			// When no entry comes back, the address is returned as its own host name instead of
			// failing.
			IPHostEntry iPHostEntry = new IPHostEntry();
			try
			{
				iPHostEntry.HostName = address.ToString();
				iPHostEntry.Aliases = new string[0];
				iPHostEntry.AddressList = new IPAddress[1] { address };
			}
			catch
			{
				throw new SocketException();
			}
			return iPHostEntry;
		}

		/// <summary>
		/// Copies the host name, aliases and the address list from the native entry.
		/// </summary>
		private static IPHostEntry NativeToHostEntry(IntPtr nativePointer)
		{
			hostent hostent = (hostent)Marshal.PtrToStructure(nativePointer, typeof(hostent));
			IPHostEntry iPHostEntry = new IPHostEntry();
			// HostName stays null when the native entry has no name.
			if (hostent.h_name != IntPtr.Zero)
			{
				iPHostEntry.HostName = Marshal.PtrToStringAnsi(hostent.h_name);
			}
			List<string> aliases = new List<string>();
			if (hostent.h_aliases != IntPtr.Zero)
			{
				IntPtr alias;
				// Reads pointer after pointer from the alias array until a null pointer ends it,
				// and each entry is an ANSI string.
				for (int i = 0; (alias = Marshal.ReadIntPtr(hostent.h_aliases, i * IntPtr.Size)) != IntPtr.Zero; i++)
				{
					aliases.Add(Marshal.PtrToStringAnsi(alias));
				}
			}
			iPHostEntry.Aliases = aliases.ToArray();
			List<IPAddress> addresses = new List<IPAddress>();
			if (hostent.h_addr_list != IntPtr.Zero)
			{
				IntPtr addr;
				for (int i = 0; (addr = Marshal.ReadIntPtr(hostent.h_addr_list, i * IntPtr.Size)) != IntPtr.Zero; i++)
				{
					// Each address is copied as h_length bytes, which is 4 for an IPv4 entry, and
					// the byte length decides the address family of the new IPAddress.
					byte[] bytes = new byte[hostent.h_length];
					Marshal.Copy(addr, bytes, 0, bytes.Length);
					addresses.Add(new IPAddress(bytes));
				}
			}
			iPHostEntry.AddressList = addresses.ToArray();
			return iPHostEntry;
		}

		/// <summary>
		/// Bypasses the resolver cache, so each call sends a fresh query.
		/// </summary>
		public static string ReverseLookup(IPAddress address)
		{
			return ReverseLookup(address, QueryOptions.DNS_QUERY_BYPASS_CACHE);
		}

		/// <summary>
		/// Returns an empty string without querying when the text is not an IP address.
		/// </summary>
		public static string ReverseLookup(string ipAddressString)
		{
			IPAddress address;
			if (!IPAddress.TryParse(ipAddressString, out address))
			{
				return string.Empty;
			}
			return ReverseLookup(address);
		}

		/// <summary>
		/// Works only on Windows NT platforms. Returns an empty string when the query fails or
		/// yields no records, otherwise the host name of the first record, read as a
		/// platform-default string.
		/// </summary>
		private static string ReverseLookup(IPAddress address, QueryOptions opt)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				throw new NotSupportedException();
			}
			if (address == null)
			{
				throw new ArgumentNullException("address");
			}
			string result = string.Empty;
			string pszName = IPAddressToDnsName(address);
			IntPtr ppQueryResults = IntPtr.Zero;
			try
			{
				if (DnsQuery(ref pszName, QueryTypes.DNS_TYPE_PTR, opt, 0, ref ppQueryResults, 0) == 0 && !ppQueryResults.Equals(IntPtr.Zero))
				{
					PtrRecord ptrRecord = (PtrRecord)Marshal.PtrToStructure(ppQueryResults, typeof(PtrRecord));
					result = Marshal.PtrToStringAuto(ptrRecord.pHostName);
				}
				return result;
			}
			finally
			{
				// Runs on both the success and failure paths so the record list is released before
				// returning.
				DnsRecordListFree(ppQueryResults, DNS_FREE_TYPE.DnsFreeRecordList);
			}
		}

		private static string IPAddressToDnsName(IPAddress ipAddress)
		{
			byte[] addressBytes = ipAddress.GetAddressBytes();
			if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
			{
				StringBuilder sb = new StringBuilder();
				for (int i = addressBytes.Length - 1; i >= 0; i--)
				{
					sb.Append((addressBytes[i] & 0xF).ToString("x")).Append('.');
					sb.Append((addressBytes[i] >> 4).ToString("x")).Append('.');
				}
				sb.Append("ip6.arpa");
				return sb.ToString();
			}
			return $"{addressBytes[3]}.{addressBytes[2]}.{addressBytes[1]}.{addressBytes[0]}.in-addr.arpa";
		}
	}
}
