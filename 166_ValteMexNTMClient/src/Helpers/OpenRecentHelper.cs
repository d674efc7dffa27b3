/*
 * Keeps the list of recently opened map paths as a single '|'-separated "OpenRecent" value in the
 * runtime configuration file. The static constructor opens that file once for both methods.
 * AddMapPath moves a path to the front without duplicating it. LoadMapPathsList drops paths whose
 * files no longer exist and saves the pruned list back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.NTM.Common;

namespace ValteMex.NTM.Client.Helpers
{
    internal static class OpenRecentHelper
    {
        private static readonly Configurator configurator;

        static OpenRecentHelper()
        {
            configurator = new Configurator(ConfigsLocationHolder.RuntimeConfigFilePath);
        }

        public static void AddMapPath(string path)
        {
            string openRecentString = configurator.GetAttribute("OpenRecent");
            // Empty segments are dropped, so an empty setting or doubled separators produce no
            // blank entries.
            var openRecentElements = openRecentString.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

            // The match is exact and case-sensitive. An existing copy of the path is removed
            // before it is reinserted at position 0, which keeps the list most-recent-first.
            int index = openRecentElements.IndexOf(path);
            if (index != -1)
            {
                openRecentElements.RemoveAt(index);
            }
            openRecentElements.Insert(0, path);

            openRecentString = string.Join("|", openRecentElements.ToArray());
            configurator.SetAttribute("OpenRecent", openRecentString);
        }

        public static IEnumerable<string> LoadMapPathsList()
        {
            // Only paths whose files currently exist are kept. The filtered list replaces the
            // stored value, so missing files disappear from the setting permanently.
            var openRecentArray = configurator.GetAttribute("OpenRecent")
                .Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Where(File.Exists).ToArray();

            configurator.SetAttribute("OpenRecent", string.Join("|", openRecentArray));

            return openRecentArray;
        }
    }
}
