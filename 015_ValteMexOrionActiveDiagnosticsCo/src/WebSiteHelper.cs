/*
 * Reads website rows from the Websites table through a connection from DatabaseFunctions and
 * yields them lazily as WebSiteInfo objects, and the other methods filter that sequence. The FQDN
 * column is selected only when the core version number is at least 20170201, and it is read only
 * in that case. Because GetWebSites is an iterator, the query runs again each time a caller
 * enumerates it. The connection, command and reader are disposed when enumeration finishes or the
 * enumerator is disposed.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;

namespace ValteMex.Orion.ActiveDiagnostics.Core
{
    using Common;

    using ValteMex.Orion.Common;
    using ValteMex.Data.SQL;

    internal static class WebSiteHelper
    {

        public static IEnumerable<WebSiteInfo> GetWebSites()
        {
            // The core version is compared as a plain integer, so 20170201 or any larger value
            // enables the extra column.
            bool isFqdnAware = OrionHelper.GetCoreVersion() >= 20170201;
            StringBuilder selectDataQueryBuilder = new StringBuilder("SELECT Port, ServerName, Type, IPAddress, SSLEnabled");
            if (isFqdnAware)
            {
                selectDataQueryBuilder.Append(",FQDN");
            }

            selectDataQueryBuilder.Append(" FROM Websites");

            using (SqlConnection connection = DatabaseFunctions.CreateConnection())
            using (var command = new SqlCommand(selectDataQueryBuilder.ToString(), connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    IPAddress address;
                    // Text in the IPAddress column that does not parse as an address becomes
                    // IPAddress.Any.
                    if (!IPAddress.TryParse(reader.GetString(3), out address))
                    {
                        address = IPAddress.Any;
                    }

                    int port = reader.GetInt32(0);
                    // SSLEnabled is read as an integer, and any positive value counts as enabled.
                    int sslEnabled = reader.GetInt32(4);

                    string name = reader.GetString(1);
                    string type = reader.GetString(2);
                    // Column 5 exists only in the FQDN-aware query, so the version flag guards the
                    // index, and a database null becomes a null FQDN.
                    string fqdn = isFqdnAware && !reader.IsDBNull(5) ? reader.GetString(5) : null;
                    yield return new WebSiteInfo(port, name, type, address, (sslEnabled > 0), fqdn);
                }
            }


        }

        public static IEnumerable<WebSiteInfo> GetAdditionalWebSites()
        {
            // Each call runs a fresh database query.
            return GetWebSites().Where(w => w.IsAditionalType);
        }

        public static WebSiteInfo GetCurrentWebSite()
        {
            return GetWebSiteByServerServerName(System.Environment.MachineName);
        }

        public static WebSiteInfo GetWebSiteByServerServerName(string machineName)
        {
            // Returns the first row whose server name matches case-insensitively, or null when
            // none does.
            return GetWebSites().FirstOrDefault(w => string.Compare(w.ServerName, machineName, System.StringComparison.InvariantCultureIgnoreCase) == 0);
        }
    }
}
