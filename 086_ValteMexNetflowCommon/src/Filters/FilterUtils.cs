/*
 * Gathers static helpers shared by the filter classes. They parse a "PREFIX:ids" string into its
 * id list and exclusive flag, encode free-text items for use inside such strings, and convert
 * addresses between text, the IPSort form and the compact filter encoding. Most failures become
 * localized argument exceptions, and ParseFilterID also logs what it could not parse.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using ValteMex.Logging;
using ValteMex.Netflow.Strings;
using ValteMex.Netflow.Utils;
using ValteMex.Netflow.Common.LocalizedExceptions;

namespace ValteMex.Netflow.Common.Filters
{
    public class FilterUtils
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// This overload suits callers that do not need the exclusive flag; the flag is still
        /// computed and then discarded.
        /// </summary>
        internal static string[] ParseFilterID(ref string filterID, string regex, string prefix)
        {
            bool exclusive = false;
            return ParseFilterID(ref filterID, regex, prefix, ref exclusive);
        }

        /// <summary>
        /// filterID is normalized in place: if it fails the pattern but prefix + filterID matches,
        /// the caller's string becomes the prefixed form. For "P:~6,17" the result is ["6", "17"]
        /// with exclusive set to true.
        /// </summary>
        internal static string[] ParseFilterID(ref string filterID, string regex, string prefix, ref bool exclusive)
        {
            try
            {
                if (!new Regex(regex).IsMatch(filterID))
                {
                    var id = prefix + filterID;
                    var exceptionMessage = string.Format(Resources.NTALIBCODE_VB1_47, filterID);
                    if (!new Regex(regex).IsMatch(id))
                    {
                        // The handler below catches this exception, so the caller receives the
                        // generic parse error with this one as the inner exception.
                        throw new ArgumentExceptionLocalized(() => exceptionMessage);
                    }
                    filterID = id;
                }

                // Without a ':' IndexOf gives -1, so the whole string is used; an empty remainder
                // throws on idList[0] and is reported as a parse error.
                var idList = filterID.Substring(filterID.IndexOf(':') + 1);
                if ('~' == idList[0])
                {
                    exclusive = true;
                    idList = idList.Substring(1);
                }
                else
                {
                    exclusive = false;
                }
                // Empty entries are kept, so "1,,2" yields three items with an empty middle one.
                return idList.Split(",".ToCharArray());
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Unable to parse Filter ID: {0} and prefix: {1} with regex: {2}", filterID, prefix, regex);
                log.Error(ex);
                throw new ArgumentExceptionLocalized(() => Resources.NTALIBCODE_VB1_48, ex);
            }
        }

        /// <summary>
        /// After URL-encoding, each '%' becomes '$'. If the result contains ':', '"', a space or
        /// ',', inner quotes are doubled and the whole item is wrapped in quotes.
        /// </summary>
        public static string EncodeFilterItem(string filterItem)
        {
            var result = WebUtility.UrlEncode(filterItem).Replace('%', '$');
            if (result.IndexOfAny(@":"" ,".ToCharArray()) > -1)
            {
                result = result.Replace("\"", "\"\"");
                result = "\"" + result + "\"";
            }
            return result;
        }

        /// <summary>
        /// Undoes the quote doubling and the '$' substitution before URL-decoding.
        /// </summary>
        public static string DecodeFilterItem(string filterItem)
        {
            return WebUtility.UrlDecode(filterItem.Replace("\"\"", "\"").Replace('$', '%'));
        }

        /// <summary>
        /// Dotted text is converted to IPSort directly. Anything else is read as IPSort, turned
        /// into an address and back, which normalizes it and throws the localized error if it is
        /// invalid.
        /// </summary>
        public static string ParseIPString(string IPstring)
        {
            if (IPstring.Contains("."))
            {
                IPstring = IPSortFromIP(IPstring);
            }
            else
            {
                IPstring = IPSortFromIP(IPFromIPSort(IPstring));
            }
            return IPstring;
        }

        /// <summary>
        /// The converter's own exception is replaced by a localized one, so its details are not
        /// passed on.
        /// </summary>
        public static string IPSortFromIP(string IP)
        {
            try
            {
                return IPAddressConvertor.IPSortFromIP(IP);
            }
            catch (Exception)
            {
                throw new ArgumentExceptionLocalized(() => Resources.NTALIBCODE_VB1_49);
            }
        }

        public static string IPFromIPSort(string IPSort)
        {
            try
            {
                return IPAddressConvertor.IPFromIPSort(IPSort);
            }
            catch (Exception)
            {
                throw new ArgumentExceptionLocalized(() => Resources.NTALIBCODE_VB1_50);
            }
        }

        public static string CreateIPAddressFilter(string ipAddress)
        {
            return CreateIPAddressFilter(new NetflowIPAddress(ipAddress));
        }

        /// <summary>
        /// IPv4 becomes a single decimal number from IPv4IntToLong. IPv6 becomes its two 64-bit
        /// halves joined by '#', the form TryCreateIPAddressFromFilter reads back.
        /// </summary>
        public static string CreateIPAddressFilter(NetflowIPAddress ipAddress)
        {
            if (ipAddress.Version == IPVersion.IPv4)
            {
                return string.Format("{0}", IPAddressConvertor.IPv4IntToLong((int)ipAddress.IPv4));
            }

            return string.Format("{0}#{1}", ipAddress.IPv6High, ipAddress.IPv6Low);
        }

        public static NetflowIPAddress CreateIPAddressFromFilter(string filter)
        {
            NetflowIPAddress ip;
            if (TryCreateIPAddressFromFilter(filter, out ip)) {
                return ip;
            }
            throw new ArgumentException(@"Invalid IPAddress filter " + filter, "filter");
        }

        /// <summary>
        /// A single part is tried as dotted text, then as IPSort, then as any form
        /// NetflowIPAddress.TryParse accepts; two parts must both parse as ulong halves. Dotted
        /// text returns TryParse's own result, and an IPSort match that the converter rejects
        /// throws instead of returning false. Every other failure returns false with Empty.
        /// </summary>
        public static bool TryCreateIPAddressFromFilter(string filter, out NetflowIPAddress ip)
        {
            var parts = filter.Split('#');
            if (parts.Length == 1)
            {
                if (parts[0].Contains("."))
                {
                    return NetflowIPAddress.TryParse(parts[0], out ip);
                }
                else if (IPAddressConvertor.IPSortRegex.IsMatch(parts[0]))
                {
                    ip = new NetflowIPAddress(IPFromIPSort(parts[0]));
                    return true;
                }
                else if (NetflowIPAddress.TryParse(parts[0], out ip))
                {
                    return true;
                }
            }
            else if (parts.Length == 2)
            {
                ulong ipHigh, ipLow;
                if (ulong.TryParse(parts[0], out ipHigh) &&
                    ulong.TryParse(parts[1], out ipLow))
                {
                    ip = new NetflowIPAddress(ipHigh, ipLow);
                    return true;
                }
            }
            ip =  NetflowIPAddress.Empty;
            return false;
        }

        /// <summary>
        /// The path is URL-decoded, then searched case-insensitively for "NI:", ";I:" or "=I:"
        /// anywhere in it. "N:3;I:12" matches through ";I:", while "I:12" alone does not.
        /// </summary>
        public static bool IsInterface(String pPath)
        {
            string path = WebUtility.UrlDecode(pPath);
            return path.IndexOf("NI:", StringComparison.InvariantCultureIgnoreCase) > -1
                   || path.IndexOf(";I:",  StringComparison.InvariantCultureIgnoreCase) > -1
                   || path.IndexOf("=I:", StringComparison.InvariantCultureIgnoreCase) > -1;
        }
    }
}
