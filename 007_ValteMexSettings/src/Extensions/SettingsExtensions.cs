/*
 * Builds and merges the flat name-to-value maps used when writing the settings file. ToDictionary
 * turns metadata records into a map of default values and tolerates repeated names by keeping the
 * first. LeftOuterJoin overlays a second map while keeping only the first map's keys.
 */
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Settings.Extensions
{
    internal static class SettingsExtensions
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Result has exactly the base keys, and a non-null alternative value wins over the base
        /// value. Example: base {A:1,B:2} and alt {B:5,C:9} give {A:1,B:5}. An alt value of null
        /// for B would keep 2, because unmatched and null entries both yield a null Value.
        /// </summary>
        public static Dictionary<string, string> LeftOuterJoin(
            this Dictionary<string, string> baseDictionary, Dictionary<string, string> alternativeDictionary)
        {
            var leftJoinValues =
                    from basePair in baseDictionary
                    join altPair in alternativeDictionary on basePair.Key equals altPair.Key
                    into joined
                    from pair in joined.DefaultIfEmpty()
                    select new { basePair.Key, Value = pair.Value ?? basePair.Value };

            return leftJoinValues.ToDictionary(x => x.Key, x => x.Value);
        }

        public static Dictionary<string, string> ToDictionary(this IEnumerable<SettingMetadata> settingsMetadata)
        {
            var settingsMetadataList = settingsMetadata.ToList();
            try
            {
                // DefaultValue becomes its ToString text, or null when absent. A repeated Name
                // makes ToDictionary throw ArgumentException. A null Name throws
                // ArgumentNullException, which is also caught here.
                return settingsMetadataList.Select(s => new { s.Name, Value = s.DefaultValue?.ToString() })
                    .ToDictionary(s => s.Name, s => s.Value);
            }
            catch (ArgumentException)
            {
                var duplicateMetadata = settingsMetadataList.GroupBy(s => s.Name).Where(g => g.Count() > 1).ToList();
                if (!duplicateMetadata.Any())
                {
                    // With no repeated names, the exception had another cause, such as a null
                    // name, so it is rethrown unchanged.
                    throw;
                }

                // Only repeats whose default values disagree by object Equals are logged, with the
                // contributing file names; identical repeats pass silently.
                var dupes = duplicateMetadata
                    .Where(g => g.GroupBy(s => s.DefaultValue).Count() > 1)
                    .Select(g => g.Key + " (Files: " + string.Join(", ", g.Select(p => p.SourceFileName)) + ")")
                    .ToList();
                if (dupes.Any())
                {
                    var dupesMessage = string.Join(", ", dupes);
                    log.Error($"Error occured while converting settingsMetadata to a Dictionary because it contains duplicate keys: {dupesMessage}");
                }

                // Keeps the first record per name in input order, which is file enumeration order
                // followed by array order within each file.
                return settingsMetadataList
                    .Select(s => new { s.Name, Value = s.DefaultValue?.ToString() })
                    .GroupBy(x => x.Name, x => x.Value)
                    .ToDictionary(x => x.Key, x => x.First());
            }
        }
    }
}
