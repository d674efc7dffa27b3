/*
 * Reads and updates the Websites table, where rows carry a Type of 'primary' or 'additional'. The
 * static methods build addresses as host:port, using FQDN instead of ServerName only when SSL is
 * on and FQDN is non-empty. Some of them also add an http or https scheme taken from SSLEnabled.
 * The explicit IWebsitesDAL members forward to the statics, except GetMyWebsiteId, which exists
 * only on the interface.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ValteMex.Orion.Common;
using ValteMex.Data.SQL;

namespace ValteMex.Orion.Core.Common.DALs
{
	public class WebsitesDAL :IWebsitesDAL
	{
		public static void UpdateWebsiteInfo(String serverName, String ipAddress, int port)
		{
			// The batch first marks every row 'additional', then makes the row with this server
			// name primary with the new IP and port. If no row has that name, no row is left
			// primary. The value ExecuteScalar returns is ignored.
			String sqlStatement = @"UPDATE Websites SET Type = 'additional'
                           UPDATE Websites SET IPAddress = @IPAddress, Port = @Port, Type = 'primary' WHERE ServerName = @ServerName";
			using (SqlCommand command = SqlHelper.GetTextCommand(sqlStatement))
			{
				command.Parameters.AddWithValue("ServerName", serverName);
				command.Parameters.AddWithValue("IPAddress", ipAddress);
				command.Parameters.AddWithValue("Port", port);
				SqlHelper.ExecuteScalar(command);
			}
		}

		public static String GetSiteAddress()
		{
			// For example, SSL on, an empty FQDN, ServerName S and Port 8443 give "S:8443", with
			// no scheme. Only the first primary row is read, and an empty string comes back when
			// there is none.
			String sqlCmd = "SELECT CASE WHEN SSLEnabled = 1 AND LEN(FQDN) > 0 THEN FQDN ELSE ServerName END + ':' + CAST(Port AS nvarchar) AS SiteAddress FROM Websites WHERE Type = 'primary'";

			using (var command = SqlHelper.GetTextCommand(sqlCmd))
			using (IDataReader reader = SqlHelper.ExecuteReader(command))
			{
				return reader.Read() ? DatabaseFunctions.GetString(reader, "SiteAddress") : String.Empty;
			}
		}

		public static string GetSiteAddress(int id)
		{
			const string query = @"SELECT CASE WHEN SSLEnabled = 1 AND LEN(FQDN) > 0 THEN FQDN ELSE ServerName END +  ':' + CAST(Port AS nvarchar) AS SiteAddress, SSLEnabled FROM Websites WITH(NOLOCK) WHERE WebsiteID = @id";
			string siteAddress = string.Empty;
			using (SqlCommand asCommand = SqlHelper.GetTextCommand(query))
			{
				asCommand.Parameters.AddWithValue("@id", id);
				using (var table = SqlHelper.ExecuteDataTable(asCommand))
				{
					if (table != null && table.Rows.Count > 0)
					{
						// Each row overwrites the result, so the last row wins. An unknown id
						// leaves the empty string. The port is always kept here, even a default
						// one.
						foreach (DataRow row in table.Rows)
						{
							var protocol = Convert.ToBoolean(row["SSLEnabled"]) ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
							siteAddress = $"{protocol}://{row["SiteAddress"]}";
						}
					}
				}
			}
			return siteAddress;
		}

		public static Dictionary<int,string> GetAllSites()
		{
			const string query = @"SELECT WebsiteID, ServerName, Type FROM Websites WITH(NOLOCK) ORDER by Type DESC, ServerName ASC";
			var sites = new Dictionary<int, string>();
			using (SqlCommand asCommand = SqlHelper.GetTextCommand(query))
			using (var table = SqlHelper.ExecuteDataTable(asCommand))
			{
				if (table != null && table.Rows.Count > 0)
				{
					foreach (DataRow row in table.Rows)
					{
						// The label comes from localized resource strings. Any Type other than
						// "primary", in any letter case, is labelled additional.
						var type = row["Type"].ToString().Equals("primary", StringComparison.OrdinalIgnoreCase) ? Orion.Core.Common.Strings.Resources.ServerType_primary : Orion.Core.Common.Strings.Resources.ServerType_additional;
						sites.Add(Convert.ToInt32(row["WebsiteID"]), $"{row["ServerName"]} ({type})");
					}
				}
			}

			return sites;
		}

		public static Dictionary<int, string> GetAllSiteAddresses()
		{
			const string query = @"SELECT WebsiteID, CASE WHEN SSLEnabled = 1 AND LEN(FQDN) > 0 THEN 'https://' + FQDN WHEN SSLEnabled = 1 THEN 'https://' + ServerName ELSE 'http://' + ServerName END + 
CASE WHEN SSLEnabled=1 AND Port=443 THEN '' WHEN SSLEnabled!=1 AND Port=80 THEN '' ELSE ':' + CAST(Port AS nvarchar) END AS SiteAddress FROM Websites WITH(NOLOCK)";

			var sites = new Dictionary<int, string>();
			using (SqlCommand asCommand = SqlHelper.GetTextCommand(query))
			using (var table = SqlHelper.ExecuteDataTable(asCommand))
			{
				if (table != null && table.Rows.Count > 0)
				{
					foreach (DataRow row in table.Rows)
					{
						sites.Add(Convert.ToInt32(row["WebsiteID"]), row["SiteAddress"].ToString());
					}
				}
			}

			return sites;
		}

		public static bool IsHttpsUsed()
		{
			String sqlCmd = "SELECT SSLEnabled FROM Websites WHERE Type = 'primary'";
			using (var command = SqlHelper.GetTextCommand(sqlCmd))
			using (IDataReader reader = SqlHelper.ExecuteReader(command))
			{
				// With no primary row this returns false, the same answer as SSL off.
				return reader.Read() && DatabaseFunctions.GetInt32(reader, "SSLEnabled") != 0;
			}
		}

		public static string GetSiteAddressWithProtocol()
		{
			return string.Format("{0}://{1}", IsHttpsUsed() ? Uri.UriSchemeHttps : Uri.UriSchemeHttp, GetSiteAddress());
		}

		/// <summary>
		/// These explicit implementations let interface callers reach the static methods unchanged.
		/// </summary>
		void IWebsitesDAL.UpdateWebsiteInfo(String serverName, String ipAddress, int port)
		{
			UpdateWebsiteInfo(serverName, ipAddress, port);
		}

		string IWebsitesDAL.GetSiteAddress()
		{
			return GetSiteAddress();
		}

		string IWebsitesDAL.GetSiteAddress(int id)
		{
			return GetSiteAddress(id);
		}

		Dictionary<int, string> IWebsitesDAL.GetAllSites()
		{
			return GetAllSites();
		}

		Dictionary<int, string> IWebsitesDAL.GetAllSiteAddresses()
		{
			return GetAllSiteAddresses();
		}

		bool IWebsitesDAL.IsHttpsUsed()
		{
			return IsHttpsUsed();
		}

		string IWebsitesDAL.GetSiteAddressWithProtocol()
		{
			return GetSiteAddressWithProtocol();
		}

		int IWebsitesDAL.GetMyWebsiteId()
		{
			const string query = @"SELECT WebsiteID FROM Websites WITH(NOLOCK) WHERE ServerName = @serverName";
			using (var command = SqlHelper.GetTextCommand(query))
			{
				// Matches the lower-cased machine name against ServerName. When no row matches, 0
				// is returned.
				command.Parameters.Add("@serverName", SqlDbType.NVarChar).Value = Environment.MachineName.ToLowerInvariant();
				using (var reader = SqlHelper.ExecuteReader(command))
				{
					return reader.Read() ? DatabaseFunctions.GetInt32(reader, "WebsiteID") : 0;
				}
			}
		}
	}
}
