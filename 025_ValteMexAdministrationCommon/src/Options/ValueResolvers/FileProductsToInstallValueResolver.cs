/*
 * Derives a comma-separated product list from installer file names held in the INSTALLEREXE and
 * OFFLINEEXE options. Each file name loses its directory and extension and is split on
 * underscores, hyphens and spaces, and every piece is trimmed and lower-cased. Pieces from all
 * matching options are joined in the order the dictionary enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ValteMex.Administration.ProductCatalog.Model;
using ValteMex.Logging;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    public class FileProductsToInstallValueResolver : ValueResolverBase<String>
    {
        private readonly Log log = new Log();
        protected override String GetValue(string optionName, IDictionary<string, string> options)
        {
            // Only these two exact keys are matched, compared ordinally here whatever comparer the
            // dictionary uses.
            var originalFileNames = from item in options where item.Key == "INSTALLEREXE" || item.Key == "OFFLINEEXE" select item.Value;
             
            return ExtractProductsToInstall(originalFileNames);
        }

        private string ExtractProductsToInstall(IEnumerable<string> originalFileNames)
        {
            var productNames = new List<string>();
            foreach (var originalFileName in originalFileNames)
            {
                var productsNamesFromFile = Path.GetFileNameWithoutExtension(originalFileName);
                productNames.AddRange(GetProductsToInstall(productsNamesFromFile));
            }

            // With no matching options the result is an empty string and nothing is logged.
            var productsToInstall = string.Join(@",", productNames);
            if (productNames.Any())
            {
                log.Debug("FileProductsToInstallValueResolver resolved ProductsToInstall in filename: " + productsToInstall);
            }

            return productsToInstall;
            
        }
        private IEnumerable<string> GetProductsToInstall(string value)
        {

            // For example, "C:\dl\NPM_SAM-Setup.exe" becomes "NPM_SAM-Setup" and then "npm", "sam"
            // and "setup". Adjacent separators produce empty pieces, which are not removed.
            return value.Split(new[] { '_', '-', ' ' })
                .Select(product => product.Trim().ToLowerInvariant());
        }
    }
}
