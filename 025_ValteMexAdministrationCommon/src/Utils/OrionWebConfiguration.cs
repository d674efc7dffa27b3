/*
 * Finds the primary website address by querying SWIS on the main poller host for the
 * Orion.Websites row whose Type is primary, then building a URI from it. Any exception along the
 * way is logged, and the address from WebsitesDAL is returned instead; that includes a missing row
 * and a port that does not fit an unsigned 16-bit value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Orion.Core.Common.DALs;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Administration.Common.Utils
{
    public class OrionWebConfiguration : IOrionWebConfiguration
    {
        private readonly IMainPollerHostNameProvider mainHostNameProvider;
        private readonly ILogger logger;

        public OrionWebConfiguration(IMainPollerHostNameProvider mainHostNameProvider, Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(mainHostNameProvider, nameof(mainHostNameProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.mainHostNameProvider = mainHostNameProvider;
            this.logger = loggerFactory(GetType());
        }

        public string GetPrimaryWebsiteUri()
        {
            try
            {
                return GetPrimaryWebsiteFromSwis();
            }
            catch (Exception ex)
            {
                logger.Error(ex.ToString());
            }

            return WebsitesDAL.GetSiteAddressWithProtocol();
        }

        private string GetPrimaryWebsiteFromSwis()
        {
            // The host name is read on each call; the result table, connection and factory are
            // disposed in reverse order when the block ends.
            using (var swisFactory = new SwisConnectionProxyFactory(mainHostNameProvider.GetMainPollerHostName()))
            using (var swis = swisFactory.CreateSwisConnection())
            using (DataTable websiteTable = swis.Query(
                "SELECT FQDN, Port, ServerName, SSLEnabled FROM Orion.Websites WHERE Type = 'primary'"))
            {
                if (websiteTable.Rows.Count < 1)
                {
                    throw new InvalidOperationException("Orion.Websites WHERE Type = 'primary' N/A");
                }

                // Only the first row is used if the query returns several.
                DataRow item = websiteTable.Rows[0];

                // FQDN is preferred, and a null FQDN falls back to ServerName.
                var serverName = item.IsNull("FQDN")
                        ? Convert.ToString(item["ServerName"])
                        : Convert.ToString(item["FQDN"]);

                // https is chosen only when SSLEnabled is non-null and true; null or false gives
                // http.
                var builder = new UriBuilder(
                    item.IsNull("SSLEnabled") || !Convert.ToBoolean(item["SSLEnabled"]) ? "http" : "https",
                    serverName);

                if (!item.IsNull("Port"))
                {
                    builder.Port = Convert.ToUInt16(item["Port"]);
                }

                return builder.ToString();
            }
        }
    }
}
