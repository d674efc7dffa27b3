/*
 * Reads and writes named string settings that have per-server overrides keyed by orionServerId.
 * GetSetting's server ID defaults to null. UpdateSetting has a removeAllOverrides flag that
 * defaults to false.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.DALs;

public interface ICentralizedSettingDAL
{
	Dictionary<string, string> LoadFromDB();

	Dictionary<string, string> LoadFromDB(int orionServerId);

	string GetSetting(string settingName, int? orionServerId = null);

	string GetOverride(string settingName, int orionServerId);

	Dictionary<int, string> GetOverrideValues(string settingName);

	bool UpdateSetting(string settingName, string settingValue, bool removeAllOverrides = false);

	bool UpdateOverride(string settingName, string settingValue, int orionServerId);
}
