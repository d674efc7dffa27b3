/*
 * Reads website addresses by int ID or all at once, reports HTTPS use and the local website ID,
 * and updates server name, IP and port.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IWebsitesDAL
{
	void UpdateWebsiteInfo(string serverName, string ipAddress, int port);

	string GetSiteAddress();

	string GetSiteAddress(int id);

	Dictionary<int, string> GetAllSites();

	Dictionary<int, string> GetAllSiteAddresses();

	bool IsHttpsUsed();

	string GetSiteAddressWithProtocol();

	int GetMyWebsiteId();
}
