/*
 * Derives a branding version token from the installer file names stored under INSTALLEREXE and
 * OFFLINEEXE, ignoring the option's own value. Each file name loses its extension and is split
 * into words. Words matching the shared skip list or a tier marker, and integer words, are
 * dropped. The first surviving word across all files is returned, or an empty string when none
 * survive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public class BrandingVersionValueResolver : ValueResolverBase<string>
    {
        private readonly Log log = new Log();

        /// <summary>
        /// Matched as case-insensitive substrings of each word, not as whole words.
        /// </summary>
        private readonly string[] tiers = { "ooe", "ooee", "ooa", "ooae" };

        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            var originalFileNames = options.Where(item => item.Key == "INSTALLEREXE" || item.Key == "OFFLINEEXE")
                .Select(option => option.Value);

            return ExtractBrandingVersion(originalFileNames);
        }

        private string ExtractBrandingVersion(IEnumerable<string> originalFileNames)
        {
            var brandingVersions = new List<string>();

            foreach (var originalFileName in originalFileNames)
            {
                var fileName = Path.GetFileNameWithoutExtension(originalFileName);
                brandingVersions.AddRange(GetBrandingVersion(fileName));
            }

            var brandingVersionStr = string.Empty;
            if (brandingVersions.Any())
            {
                // The order follows the options dictionary's enumeration order, then the word
                // order within each file.
                brandingVersionStr = brandingVersions.FirstOrDefault();

                if (brandingVersions.Count > 1)
                {
                    var brandingVersionListStr = string.Join(",", brandingVersions);
                    log.Debug($"BrandingNameValueResolver resolved several branding versions in filename: {brandingVersionListStr}. " +
                             $"Taking first version: {brandingVersionStr}.");
                }
                else
                {
                    log.Debug($"BrandingNameValueResolver resolved branding version in filename: {brandingVersionStr}.");
                }
            }

            return brandingVersionStr;
        }

        private IEnumerable<string> GetBrandingVersion(string value)
        {
            var fileNameParts = value.Split('_', '-', ' ', '.');
            var tagList = new LinkedList<string>();

            // A file whose words include one of SWNames as a whole word, ignoring case,
            // contributes nothing, even if its other words would survive.
            if (CommonNames.SWNames.Any(SWName => fileNameParts.Contains(SWName, StringComparer.OrdinalIgnoreCase)))
                return tagList;

            // Example: Acme_NPM_1_2 splits into Acme, NPM, 1 and 2; the integers drop, leaving
            // Acme and NPM with their original casing, so Acme is returned.
            foreach (var fileNamePart in fileNameParts)
            {
                if (CommonNames.ValuesToSkip.Any(v => ContainsIgnoreCase(fileNamePart, v)) ||
                    tiers.Any(tier => ContainsIgnoreCase(fileNamePart, tier)) ||
                    int.TryParse(fileNamePart, out var intNamePart))
                {
                    continue;
                }

                tagList.AddLast(fileNamePart);
            }

            // Duplicates are removed within each file only; a word repeated across files still
            // counts toward the several-versions log message.
            return tagList.Distinct();
        }

        private bool ContainsIgnoreCase(string original, string substring)
        {
            return original.IndexOf(substring, StringComparison.OrdinalIgnoreCase) > -1;
        }
    }
}
