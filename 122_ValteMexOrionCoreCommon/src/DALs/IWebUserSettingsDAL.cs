/*
 * Stores string settings per account and instance site ID. The Remove overloads narrow from the
 * account alone, to account and site, to a single setting name.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface IWebUserSettingsDAL
{
	void Set(string accountId, string settingName, string settingValue, int instanceSiteId);

	void Remove(string accountId);

	void Remove(string accountId, int instanceSiteId);

	void Remove(string accountId, string settingName, int instanceSiteId);

	Dictionary<string, string> LoadAll(string accountID, int instanceSiteId);
}
