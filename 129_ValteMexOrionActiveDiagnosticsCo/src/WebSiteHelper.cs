/*
 * Reads configured websites from the Websites table and derives their public addresses.
 * GetWebSites builds the column list from the core database version and streams one WebSiteInfo
 * per row. The other lookups filter that stream by type or by server name, so each lookup reruns
 * the query.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using DatabaseFunctions = ValteMex.Data.SQL.DatabaseFunctions;

namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public sealed class WebSiteInfo
    {
        public readonly int Port;
        public readonly string ServerName;
        public readonly string Type;
        public readonly IPAddress IPAddress;
        public readonly bool SSLEnabled;
        public readonly string FQDN;

        public WebSiteInfo(int port, string serverName, string serverType, IPAddress ipAddress, bool sslEnabled, string fqdn)
        {
            this.Port = port;
            this.ServerName = serverName;
            this.Type = serverType;
            this.IPAddress = ipAddress;
            this.SSLEnabled = sslEnabled;
            this.FQDN = fqdn;
        }

        /// <summary>
        /// The type comparison ignores case, so a Type of "Primary" counts as primary.
        /// </summary>
        public bool IsPrimaryType
        {
            get { return String.Equals(this.Type, "primary", StringComparison.InvariantCultureIgnoreCase); }
        }

        public bool IsAditionalType
        {
            get { return String.Equals(this.Type, "additional", StringComparison.InvariantCultureIgnoreCase); }
        }

        public string WebSiteAddress
        {
            get
            {
                var protocol = this.SSLEnabled ? "https://" : "http://";
                var serverName = string.IsNullOrEmpty(this.FQDN) ? this.ServerName : this.FQDN;
                var port = (this.SSLEnabled ? 443 : 80) == this.Port ? String.Empty : String.Format(":{0}", this.Port);

                return String.Format("{0}{1}{2}", protocol, serverName, port);
            }
        }
    }

    public static class WebSiteHelper
    {
        public static IEnumerable<WebSiteInfo> GetWebSites()
        {
            // GetCoreVersion returns -1 on failure, which is below 20170201, so the query then
            // omits FQDN and every fqdn stays null.
            var isFqdnAware = OrionHelper.GetCoreVersion() >= 20170201;
            var queryBuilder = new StringBuilder("SELECT Port, ServerName, Type, IPAddress, SSLEnabled");
            if (isFqdnAware)
            {
                queryBuilder.Append(",FQDN");
            }
            queryBuilder.Append(" FROM Websites");
            using (var connection = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(queryBuilder.ToString(), connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    IPAddress ipAddress;
                    // An IP string that does not parse becomes IPAddress.Any instead of failing
                    // the row; a NULL value would make GetString throw.
                    if (!IPAddress.TryParse(reader.GetString(3), out ipAddress))
                    {
                        ipAddress = IPAddress.Any;
                    }

                    var port = reader.GetInt32(0);
                    // SSLEnabled is read as an int, and any positive value means SSL is on.
                    var sslEnabled = reader.GetInt32(4);
                    var serverName = reader.GetString(1);
                    var serverType = reader.GetString(2);
                    // Column 5 exists only when FQDN was appended, so the isFqdnAware check must
                    // come before IsDBNull.
                    var fqdn = isFqdnAware && !reader.IsDBNull(5) ? reader.GetString(5) : null;
                    
                    yield return new WebSiteInfo(port, serverName, serverType, ipAddress, sslEnabled > 0, fqdn);
                }
            }
        }

        public static IEnumerable<WebSiteInfo> GetAdditionalWebSites()
        {
            return GetWebSites().Where(w => w.IsAditionalType);
        }

        /// <summary>
        /// Matches on this machine's name, so it finds only the website row registered for the
        /// local host.
        /// </summary>
        public static WebSiteInfo GetCurrentWebSite()
        {
            return GetWebSiteByServerServerName(System.Environment.MachineName);
        }

        public static WebSiteInfo GetWebSiteByServerServerName(string machineName)
        {
            // The server name match ignores case; the first matching row wins, or null when none
            // matches.
            return GetWebSites().FirstOrDefault(w => string.Compare(w.ServerName, machineName, StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
