/*
 * Collects setting metadata from each *.json file directly in a directory, where every file holds
 * a JSON array of records. Each record is tagged with its file name so that repeated names can
 * later be traced to their sources. Failures are traced and skipped. An unreadable directory
 * yields an empty list, and a bad file contributes nothing while the others still load.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.Settings.DAL
{
    public class JsonSettingMetadataDAL : ISettingMetadataDAL
    {
        public IEnumerable<SettingMetadata> LoadFromDirectory(string path)
        {
            var settings = new List<SettingMetadata>();

            var settingsFilesPathes = new string[0];
            try
            {
                // Top level only; GetFiles without a SearchOption does not recurse into
                // subdirectories.
                settingsFilesPathes = Directory.GetFiles(path, "*.json");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed to get JSON metadata files pathes from {0}. Exception: {1}", path, e);
            }

            foreach (var settingsFilePath in settingsFilesPathes)
            {
                try
                {
                    var settingsFromCurrentFile = JsonConvert.DeserializeObject<List<SettingMetadata>>(File.ReadAllText(settingsFilePath));
                    var fileName = Path.GetFileName(settingsFilePath);
                    // A file whose content is just null deserializes to null, and iterating it
                    // throws inside the try, so that file is skipped.
                    foreach (var metadata in settingsFromCurrentFile)
                    {
                        metadata.SourceFileName = fileName;
                    }
                    // Records are added only after all of them are tagged, so a file that fails
                    // contributes no partial set.
                    settings.AddRange(settingsFromCurrentFile);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Failed to load JSON metadata file {0}. Exception: {1}", settingsFilePath, e);
                }
            }
            return settings;
        }
    }
}
