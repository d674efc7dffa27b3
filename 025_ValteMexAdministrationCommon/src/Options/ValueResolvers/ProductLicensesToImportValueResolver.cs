/*
 * Derives a comma-separated list of product license names from the installer file names under
 * INSTALLEREXE and OFFLINEEXE, ignoring the option's own value. Each file name loses its
 * extension, is split into lowercase words, and drops any word that contains a ValuesToSkip entry.
 * The remaining words from all files are joined in order, giving an empty string when nothing
 * remains.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public class ProductLicensesToImportValueResolver : ValueResolverBase<string>
    {
        private readonly Log log = new Log();

        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            var originalFileNames = options.Where(item => item.Key == "INSTALLEREXE" || item.Key == "OFFLINEEXE")
                                           .Select(option => option.Value);

            return ExtractProductsToInstall(originalFileNames);
        }

        private string ExtractProductsToInstall(IEnumerable<string> originalFileNames)
        {
            var licensesNames = new List<string>();

            foreach (var originalFileName in originalFileNames)
            {
                var fileName = Path.GetFileNameWithoutExtension(originalFileName);
                licensesNames.AddRange(GetProductsToInstall(fileName));
            }

            var licensesNamesStr = String.Join(",", licensesNames);
            if (licensesNames.Any())
            {
                log.Debug($"ProductLicensesToImportValueResolver resolved licenses in filename: {licensesNamesStr}");
            }

            return licensesNamesStr;
        }

        private IEnumerable<string> GetProductsToInstall(string value)
        {
            // Unlike branding resolution, numeric words are kept, so acme-npm-2 yields npm,2.
            var licensesToImport = value.Split('_', '-', ' ', '.').Select(license => license.Trim().ToLowerInvariant());
            var licenseList = new LinkedList<string>();

            foreach (var productName in licensesToImport)
            {
                if (!CommonNames.ValuesToSkip.Any(v => productName.Contains(v)))
                {
                    licenseList.AddLast(productName);
                }
            }
            if (!CommonNames.SWNames.Any(SWname => licensesToImport.Contains(SWname)))
            {
                var firstProductName = licenseList.FirstOrDefault();
                // For example, "acme-npm-sam" yields "npm,sam", while "valtemex-npm-sam" is
                // skipped as a product word and keeps "npm,sam".
                if (!string.IsNullOrEmpty(firstProductName) && licenseList.Count(productName => productName == firstProductName) == 1)
                {
                    licenseList.RemoveFirst();
                }
            }

            // Duplicates are removed within each file only, so two files can still repeat a name
            // in the joined result.
            return licenseList.Distinct();
        }
    }
}
