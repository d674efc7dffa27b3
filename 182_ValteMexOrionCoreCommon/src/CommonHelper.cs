/*
 * Static helpers for data access and networking. CoreError builds serializable error results from
 * localized message templates. HostListNormalizer cuts bulk host lists down to one token per line.
 * CommonHelper turns wildcard filters into SQL LIKE or regex patterns, rewrites WHERE fragments,
 * resolves and checks host names, and stores IP addresses as byte-shuffled SqlGuid values.
 * IPtoSqlGuid and MakeOrderedSqlguid produce those values and SqlGuidToIP reads them back, so the
 * two byte shuffles must stay exact inverses. The only mutable shared state is the static Messages
 * resource manager.
 */
using System;
using System.Globalization;
using System.Data.SqlTypes;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using ValteMex.Common.Net;
using ValteMex.Orion.Common;
using System.Collections.Generic;
using System.Resources;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// This class is specifically used for containing core message strings that will be returned to the caller of an service.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CoreError", Namespace = "http://schemas.netmonitor.example/2008/Core")]
    public class CoreError
    {
        /// <summary>
        /// Source of the templates for the argument constructor. It must be assigned before any
        /// CoreError is built that way, because the constructor uses it without a null check.
        /// </summary>
        public static ResourceManager Messages;

        [System.Runtime.Serialization.DataMember(Name = "Result", Order = 1)]
        public CoreResultCode result;

        [System.Runtime.Serialization.DataMember(Name = "ErrorCode", Order = 1)]
        public CoreCommonErrorCode code;

        [System.Runtime.Serialization.DataMember(Name = "Message", Order = 1)]
        public string message;

        public CoreError()
        {
        }

        /// <summary>
        /// Looks up the template named "strErr" plus the enum member name, so code Foo reads
        /// resource "strErrFoo", then fills its placeholders from args. A missing resource yields
        /// null, and string.Format then throws ArgumentNullException.
        /// </summary>
        public CoreError(CoreCommonErrorCode code, CoreResultCode result, params object[] args)
        {
            this.code = code;
            this.result = result;
            string fmt = Messages.GetString("strErr" + code.ToString());
            this.message = string.Format(fmt, args);
        }
    }

    public static class HostListNormalizer
    {
        /// <summary>
        /// Characters that end a host name in bulk input; everything from the first of them onward
        /// is ignored.
        /// </summary>
        private static readonly char[] _forbiddenChars
            = { ' ', '#', '|', ',', '\t', '*', '?', '&', '%' };

        /// <summary>
        /// Keeps the first token of each line, so "router1, router2 # spare" gives "router1". Lines
        /// made only of separators add nothing, and a null line throws.
        /// </summary>
        public static List<string> NormalizeHostNames(IEnumerable<string> bulkList)
        {
            var result = new List<string>();
            foreach (var line in bulkList)
            {
                var split = line.Split(_forbiddenChars, StringSplitOptions.RemoveEmptyEntries);
                if (split.Length > 0)
                {
                    result.Add(split[0]);
                }
            }
            return result;
        }
    }

	public class CommonHelper
	{
        /// <summary>
        /// Matches a comparison operator (LIKE after whitespace, =, != or &lt;&gt;), then optional
        /// spaces and an opening quote, which is where a string literal begins.
        /// </summary>
        private static Regex _limRegex = new Regex(@"(\s+like|=|!=|<>)\s*'", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Whitespace characters, including no-break and zero-width forms, that
        /// FormatCustomPropertyName turns into underscores.
        /// </summary>
        private static readonly char[] whiteSpaceDelimiters =
            {
             '\t',     // CHARACTER TABULATION
             '\n',     // LINE FEED
             '\u000b', // LINE TABULATION
             '\u000c', // FORM FEED
             '\r',     // CARRIAGE RETURN
             '\u0020', // SPACE
             '\u00a0', // NO-BREAK SPACE
             '\u2000', // EN QUAD
             '\u2001', // EM QUAD
             '\u2002', // EN SPACE
             '\u2003', // EM SPACE
             '\u2004', // THREE-PER-EM SPACE
             '\u2005', // FOUR-PER-EM SPACE
             '\u2006', // SIX-PER-EM SPACE
             '\u2007', // FIGURE SPACE
             '\u2008', // PUNCTUATION SPACE
             '\u2009', // THIN SPACE
             '\u200a', // HAIR SPACE
             '\u200b', // ZERO-WIDTH SPACE
             '\u3000', // IDEOGRAPHIC SPACE
             '\ufeff'  // ZERO WIDTH NO-BREAK SPACE 
            };

        /// <summary>
        /// Maps user wildcards to SQL LIKE wildcards, so "ab*c?" becomes "ab%c_". An existing % or
        /// _ passes through and keeps its LIKE meaning.
        /// </summary>
        public static string FormatFilter(string filter)
		{
            return filter.Replace('*', '%').Replace('?', '_');
		}

        /// <summary>
        /// Escapes the filter so that only the wildcards act as pattern syntax, then maps the
        /// escaped \* to .* and \? to .?, which matches zero or one character. With both anchors,
        /// "web*" becomes "^(web.*)$".
        /// </summary>
        public static string FormatRegexFilter(string filter, bool startWith, bool endWith)
		{
			return string.Format("{0}({1}){2}", startWith ? "^" : string.Empty, Regex.Escape(filter)
                      .Replace("\\*", ".*").Replace("\\?", ".?"), endWith ? "$" : string.Empty);
		}

        public static string FormatRegexFilter(string filter)
        {
            return FormatRegexFilter(filter, true, true);
        }

        /// <summary>
        /// Treats DateTime.MinValue as "no value" and maps it to DBNull so it can be passed as a
        /// NULL parameter.
        /// </summary>
        public static object GetDateTimeValue(DateTime value)
		{
			return value == DateTime.MinValue ? DBNull.Value : value;
		}

		public static SqlGuid IPtoSqlGuid(IPAddress address)
		{
			if (address == null)
				throw new ArgumentNullException("address must not be null");

			if (address.AddressFamily == AddressFamily.InterNetwork || address.AddressFamily == AddressFamily.InterNetworkV6)
			{
				byte[] rgb = address.GetAddressBytes();
				byte[] tb = new byte[16];

				if (rgb.Length > tb.Length)
					throw new ArgumentOutOfRangeException("address has too many address components");

				rgb.CopyTo(tb, (tb.Length - rgb.Length));
				return MakeOrderedSqlguid(tb);
			}
			else
				throw new NotSupportedException("address family not supported");
		}

		public static SqlGuid IPtoSqlGuid(string address)
		{
			if (address == null)
				throw new ArgumentNullException("address must not be null");

			// Trimming lets values with surrounding spaces or line breaks parse. Text that still
			// fails to parse returns SqlGuid.Null instead of throwing.
			address = address.Trim();

			IPAddress theaddress;

			if (IPAddress.TryParse(address, out theaddress))
			{
				return IPtoSqlGuid(theaddress);
			}
			else
				return SqlGuid.Null;
		}

		// Coverts an IP Address to SqlGuid, and the guid will be ordered
		// as expected to optimize using the native system
		private static SqlGuid MakeOrderedSqlguid(byte[] data)
		{
			byte[] guidBytes = new byte[16];

			Array.Copy(data, 12, guidBytes, 0, 4);
			Array.Copy(data, 10, guidBytes, 4, 2);
			Array.Copy(data, 8, guidBytes, 6, 2);
			Array.Copy(data, 6, guidBytes, 8, 2);
			Array.Copy(data, 0, guidBytes, 10, 6);

			return new SqlGuid(guidBytes);
		}

		/// <summary>
		/// Undoes the shuffle done by MakeOrderedSqlguid. When bytes 4-15 are all zero, as for
		/// every IPv4 value that IPtoSqlGuid stores, isv4 stays false and bytes 0-3 are read as an
		/// IPv4 address. Otherwise the bytes are moved back to address order and read as IPv6.
		/// </summary>
		public static string SqlGuidToIP(SqlGuid guid)
		{
			byte[] guidBytes = guid.ToByteArray();
			bool isv4 = false;

			for (int i = 4; i < guidBytes.Length; i++)
				if (guidBytes[i] != 0)
				{
					isv4 = true;
					break;
				}

			if (!isv4)
			{
				Array.Resize(ref guidBytes, 4);
				return new System.Net.IPAddress(guidBytes).ToString();
			}

			// These five copies must mirror those in MakeOrderedSqlguid exactly, or stored
			// addresses decode to different ones.
			byte[] data = new byte[16];
			Array.Copy(guidBytes, 0, data, 12, 4);
			Array.Copy(guidBytes, 4, data, 10, 2);
			Array.Copy(guidBytes, 6, data, 8, 2);
			Array.Copy(guidBytes, 8, data, 6, 2);
			Array.Copy(guidBytes, 10, data, 0, 6);

			return new System.Net.IPAddress(data).ToString();
		}

		/// <summary>
		/// Filters to the preferred family and falls back to any IPv4 or IPv6 address. Throws
		/// ResolveHostAddressException when nothing usable remains, including for an empty list.
		/// </summary>
		public static IPAddress GetHostAddress(IEnumerable<IPAddress> addresses, AddressFamily preferredAddressFamily, IPAddress oldAddress)
		{
			if (addresses == null)
				throw new ArgumentNullException("addresses");

			// needed is a deferred query, so each Count, Contains and First call below enumerates
			// addresses again.
			var needed = addresses.Where(ipaddress => ipaddress.AddressFamily == preferredAddressFamily);
			// if there is no address of the preferred family, take any IPv4/IPv6 address
			if (needed.Count() == 0)
				needed = addresses.Where(ipaddress => ipaddress.AddressFamily == AddressFamily.InterNetwork || ipaddress.AddressFamily == AddressFamily.InterNetworkV6);
			IPAddress newAddress = null;
			if (needed.Count() > 0)
			{
				// If address did not change, don't change it
				if (oldAddress != null && needed.Contains(oldAddress))
					newAddress = oldAddress;
			    else if (needed.First().AddressFamily == AddressFamily.InterNetwork) // new IPv4 address found
				    newAddress = needed.First();
			    else // IPv6 address found - prefer global, then site local, then link local addresses
			    {
			        // Which branch runs depends only on the family of the first candidate. If
			        // every candidate is multicast, all three tiers return null and the method
			        // throws below.
			        newAddress = needed.FirstOrDefault(ipaddress => !ipaddress.IsIPv6LinkLocal && !ipaddress.IsIPv6SiteLocal && !ipaddress.IsIPv6Multicast);
			        if (newAddress == null)
			            newAddress = needed.FirstOrDefault(ipaddress => !ipaddress.IsIPv6LinkLocal && !ipaddress.IsIPv6Multicast);
			        if (newAddress == null)
			            newAddress = needed.FirstOrDefault(ipaddress => !ipaddress.IsIPv6Multicast);
			    }
			}
			if (newAddress != null)
				return newAddress;
		    
			throw new ResolveHostAddressException("Unable to get an IP address");
		}

		/// <summary>
		/// Resolves the name through DNS and then applies the selection above. Socket errors are
		/// rethrown as ResolveHostAddressException, carrying the host name and the original as
		/// inner exception; other exceptions pass through unchanged.
		/// </summary>
		public static IPAddress GetHostAddress(string hostName, AddressFamily preferredAddressFamily, IPAddress oldAddress)
		{
			if (hostName == null)
				throw new ArgumentNullException("hostName");

			try
			{
				return GetHostAddress(Dns.GetHostAddresses(hostName), preferredAddressFamily, oldAddress);
			}
			catch (SocketException ex)
			{
				throw new ResolveHostAddressException(string.Format("Unable to resolve hostname - {0}", hostName), ex);
			}
		}

		/// <summary>
		/// Returns false for null or blank input. An address only has its form checked, but a name
		/// triggers a real DNS lookup, so the call can block on the network.
		/// </summary>
		public static bool IsValidHostNameOrIpAddress(string hostOrIp)
		{
			if (string.IsNullOrEmpty(hostOrIp) || string.IsNullOrWhiteSpace(hostOrIp))
			{
				return false;
			}

			string hostIp = IPAddressHelper.ToStringIp(hostOrIp); 
			// IPAddress.Parse accepts shortened IPv4 forms such as "10.1", read as 10.0.0.1. An
			// IPv4 value is therefore accepted only with exactly four dot-separated parts.
			if (HostHelper.IsIpAddress(hostIp))
			{
				//host name should has 4 numbers if it is IPv4 address.
				if (IPAddress.Parse(hostIp).AddressFamily == AddressFamily.InterNetwork && hostIp.Split('.').Length != 4)
				{
					return false; 
				}
			}
			else
			{
				//detecting if the hostname can be resolved to ip address.
				try
				{
					//ipaddress family was not known in this condition, detecting ipv6 marked as preferred in settings
					double prefv6result;
					// The setting means IPv6 only when it parses to the number 6. A missing
					// setting comes back as an empty string, which fails to parse and selects
					// IPv4.
					var preferredFamily = double.TryParse(SettingsDAL.Get("SWNetPerfMon-Settings-Default Preferred AddressFamily DHCP"), out prefv6result) && prefv6result == 6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
					GetHostAddress(hostIp, preferredFamily, null);
				}
				catch
				{
					// Any failure, whether in the settings read or in resolution, marks the name
					// as invalid.
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Prefixes each condition with the table alias. It splits on AND, then on OR within each
		/// part (the reverse when the top level has only OR), and replaces each piece's text
		/// throughout the filter. With alias n, "(a=1 OR b=2) AND c=3" becomes "n.(a=1 OR n.b=2)
		/// AND n.c=3", and the final step turns that into "(n.a=1 OR n.b=2) AND n.c=3".
		/// </summary>
		public static string ApplyFilter(string tableAlias, string filter)
		{
			if (string.IsNullOrEmpty(filter))
				return string.Empty;

			// A connector must be surrounded by single spaces and cannot sit at index zero, since
			// IndexOf has to return more than zero.
			if (filter.IndexOf(" AND ", StringComparison.OrdinalIgnoreCase) > 0)
			{

				foreach (string innerPart in Regex.Split(filter, " AND ", RegexOptions.IgnoreCase))
				{
					if (innerPart.IndexOf(" OR ", StringComparison.OrdinalIgnoreCase) > 0)
					{

						foreach (string innerSubPart in Regex.Split(innerPart, " OR ", RegexOptions.IgnoreCase))
						{
							filter = filter.Replace(innerSubPart, tableAlias + "." + innerSubPart);
						}
					}
					else
					{
						filter = filter.Replace(innerPart, tableAlias + "." + innerPart);
					}
				}
			}
			else if (filter.IndexOf(" OR ", StringComparison.OrdinalIgnoreCase) > 0)
			{
				foreach (string innerPart in Regex.Split(filter, " OR ", RegexOptions.IgnoreCase))
				{
					if (innerPart.IndexOf(" AND ", StringComparison.OrdinalIgnoreCase) > 0)
					{
						foreach (string innerSubPart in Regex.Split(innerPart, " AND ", RegexOptions.IgnoreCase))
						{
							filter = filter.Replace(innerSubPart, tableAlias + "." + innerSubPart);
						}
					}
					else
					{
						filter = filter.Replace(innerPart, tableAlias + "." + innerPart);
					}
				}
			}
			else
			{
				filter = tableAlias + "." + filter;
			}

			// Moves an alias placed before an opening parenthesis to just inside it. Only one
			// level is handled, so "n.((a" becomes "(n.(a".
			filter = filter.Replace(tableAlias + ".(", "(" + tableAlias + ".");

			return filter;
		}

		/// <summary>
		/// Puts N before the opening quote of each literal that follows like, =, != or &lt;&gt;, so
		/// comparisons with nvarchar columns use Unicode literals. For example, "Name='a' AND x
		/// like 'b'" becomes "Name=N'a' AND x like N'b'". Text without matches is returned
		/// unchanged.
		/// </summary>
		public static string GetUnicodeCondition(string where)
		{
			MatchCollection matches = _limRegex.Matches(@where);
			//Some of the modules may have filters in ASCII which need to be converted to UNICODE string otherwise it fails with error 'the argument data types varchar and nvarchar are incompatible in equal to operation'
			if (matches.Count > 0)
			{
				StringBuilder updWhere = new StringBuilder(@where);
				// Match indexes refer to the original string, and each replacement lengthens the
				// text by exactly one character. Each later index is therefore shifted by the
				// number of replacements already made.
				int diff = 0; //String length difference
				foreach (
					Match match in matches.Cast<Match>().Where(match => match.Success))
				{
					string value = match.Value.TrimEnd('\'') + "N'";
					updWhere = updWhere.Replace(match.Value, value, match.Index + diff, match.Length);
					diff++;
				}
				return updWhere.ToString();
			}

			return where;
		}

        /// <summary>
        /// Makes a name usable as an identifier: every listed punctuation or whitespace character
        /// becomes an underscore, and a leading digit gets an underscore prefix, so "1st Name"
        /// becomes "_1st_Name". Null or empty input is returned as is.
        /// </summary>
        public static string FormatCustomPropertyName(string name)
		{
			if (string.IsNullOrEmpty(name))
				return name;

            name = new string(Array.ConvertAll(name.ToCharArray(),
                (c) => "@-.+*!(^)&%`~,?|[]{}°$ \\/:;'\"<>#=".Contains(c) || whiteSpaceDelimiters.Contains(c) ? '_' : c)); 

            if (name[0] >= '0' && name[0] <= '9')
                name = "_" + name;

            return name;
        }

        /// <summary>
        /// Backslashes are doubled before quotes are escaped; in the other order, the backslash
        /// added for each quote would be doubled too. a'b\ becomes a\'b\\. A null argument throws.
        /// </summary>
        public static string FixReadOnlyCommunityString(string c)
        {
            return c.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Puts the server segment after a leading slash or in front of a relative path: 5 and
        /// "/x/y" give "/Server/5/x/y", while 5 and "x/y" give "Server/5/x/y". Invariant culture
        /// keeps the number free of locale formatting.
        /// </summary>
        public static string PrependServerIdToRelativeUrl(int serverId, string url)
        {
            string format = url.StartsWith("/") ? "/Server/{0}{1}" : "Server/{0}/{1}";
            return string.Format(CultureInfo.InvariantCulture, format, serverId, url);
        }
	}
}
