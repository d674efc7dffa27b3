/*
 * Reads a per-user feature filter from a JSON file in the machine-wide application data folder and
 * turns it into a map from feature context to a case-insensitive set of allowed feature names. A
 * missing file, or any exception while opening, deserializing or converting, yields an empty map,
 * which FeatureFilter treats as no filtering.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Utils;
using ValteMex.Serialization.Json;

namespace ValteMex.Orion.Feature.Client.Filtering
{
    internal class FeatureFilterLoader : IFeatureFilterLoader
    {
        private static readonly ValteMex.Logging.Log _logger = new ValteMex.Logging.Log();

        static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ValteMex", "FeatureFilter.json");

        public Dictionary<FeatureContext, IReadOnlySet<string>> LoadMapping()
        {
            _logger.Info($"Loading file from {FilePath}");
            if (File.Exists(FilePath) == false)
            {
                return new Dictionary<FeatureContext, IReadOnlySet<string>>();
            }

            try
            {
                using (var fileStream = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var filterSettings = SerializationHelper.Deserialize<FeatureFilterFile>(fileStream);
                    // Each JSON key becomes a FeatureContext, whose equality ignores case, so keys
                    // such as "Admin" and "admin" collide and ToDictionary throws; a missing
                    // FeatureFilters section throws too, and both end in the empty map below.
                    return filterSettings.FeatureFilters.ToDictionary(
                        f => new FeatureContext(f.Key),
                        f => (IReadOnlySet<string>) new ReadOnlySet<string>(f.Value, StringComparer.InvariantCultureIgnoreCase));
                }
            }
            catch (Exception ex)
            {
                _logger.Error($"Unable to load feature filter configuration from file '{FilePath}', running with empty.", ex);
                return new Dictionary<FeatureContext, IReadOnlySet<string>>();
            }
        }

        private class FeatureFilterFile
        {
            public Dictionary<string, string[]> FeatureFilters { get; set; }
        }
    }
}
