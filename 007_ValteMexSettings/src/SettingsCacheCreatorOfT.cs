/*
 * Writes the local settings file from metadata defaults, optionally overlaid with values from a
 * supplied source. The metadata becomes a map of defaults, and the source's non-null values
 * replace matching keys. The result is saved through a new store instance, and keys that appear
 * only in the supplied source are dropped.
 */
using ValteMex.Settings.DAL;
using ValteMex.Settings.Extensions;
using System;
using System.Collections.Generic;

namespace ValteMex.Settings
{
    public class SettingsCacheCreator<TLocalSettings, TSettingMetadataDAL>
        where TLocalSettings : ILocalSettingsDAL, new()
        where TSettingMetadataDAL : ISettingMetadataDAL, new()
    {
        public static void Execute(string metadataDirectoryPath)
        {
            Execute(metadataDirectoryPath, null);
        }

        public static void Execute(string metadataDirectoryPath, Func<Dictionary<string, string>>? loadSettingsFromDb)
        {
            var settingMetadataDAL = new TSettingMetadataDAL();
            var settings = settingMetadataDAL.LoadFromDirectory(metadataDirectoryPath).ToDictionary();

            var localSettingsDAL = new TLocalSettings();
            var finalSettings = loadSettingsFromDb == null ? settings : settings.LeftOuterJoin(loadSettingsFromDb());
            localSettingsDAL.Save(finalSettings);
        }
    }
}
