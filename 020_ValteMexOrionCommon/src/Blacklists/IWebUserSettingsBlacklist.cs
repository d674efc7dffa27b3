/*
 * Contract for vetting user setting names; a true result from IsSettingBlacklisted means the name
 * is disallowed.
 */
namespace ValteMex.Orion.Common.Blacklists
{
    public interface IWebUserSettingsBlacklist
    {
        bool IsSettingBlacklisted(string settingName);
    }
}
