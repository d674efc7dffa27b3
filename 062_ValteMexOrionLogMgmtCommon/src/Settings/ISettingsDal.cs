/*
 * Writes a single named setting, with both the name and the value passed as strings.
 */
namespace ValteMex.Orion.LogMgmt.Common.Settings
{
	public interface ISettingsDal
	{
		void UpdateSettingValue(string settingName, string value);
	}
}
