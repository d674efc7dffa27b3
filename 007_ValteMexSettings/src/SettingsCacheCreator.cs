/*
 * Default creator pairing the JSON settings file with JSON metadata loading.
 */
using ValteMex.Settings.DAL;

namespace ValteMex.Settings
{
    public class SettingsCacheCreator : SettingsCacheCreator<JsonLocalSettingsDAL, JsonSettingMetadataDAL>
    {
    }
}
