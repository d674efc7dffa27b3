/*
 * Suggests up to three more products from a fixed table of related products, ranking each
 * candidate by how many of the given products list it.
 */
using System.Linq;

namespace ValteMex.Administration.UpdateEngine
{
    public class SuggestedProductsProvider : ISuggestedProductsProvider
    {
        public string[] GetSuggestedProducts(string[] productsIds)
        {
            // Ids are upper-cased so that input in any case matches the upper-case table; a null
            // array or a null element throws here.
            string[] productsIdsUpperCase = productsIds.Select(id => id.ToUpper()).ToArray();

            // Example: NTA and IPAM expand to NCM, UDT, IPAM, NTA, NCM, UDT, giving counts NCM 2,
            // UDT 2, IPAM 1 and NTA 1. Removing the inputs leaves NCM and UDT. Ties keep
            // first-seen order because GroupBy and OrderByDescending both preserve order. An id
            // repeated in the input doubles its suggestions' counts.
            return
                productsIdsUpperCase.SelectMany(GetSuggestionsForProduct)
                    .GroupBy(suggestion => suggestion)
                    .Where(suggestion => !productsIdsUpperCase.Contains(suggestion.Key))
                    .OrderByDescending(suggestion => suggestion.Count())
                    .Take(3)
                    .Select(suggestion => suggestion.Key)
                    .ToArray();
        }

        private string [] GetSuggestionsForProduct(string productId)
        {
            switch (productId)
            {
                case "NPM": return new[] { "NTA", "NCM", "SAM" };
                case "NTA": return new[] { "NCM", "UDT", "IPAM" };
                case "NCM": return new[] { "UDT", "NPM", "NTA" };
                case "VNQM": return new[] { "NTA", "NCM", "WPM" };
                case "SCM": return new[] { "SAM", "VMAN", "NCM" };
                case "SAM": return new[] { "VMAN", "SRM", "NPM" };
                case "SRM": return new[] { "VMAN", "SAM", "SCM" };
                case "VMAN": return new[] { "SAM", "WPM", "SRM" };
                case "WPM": return new[] { "SAM", "SCM", "VNQM" };
                case "IPAM": return new[] { "NTA", "NCM", "UDT" };
                case "UDT": return new[] { "NCM", "NTA", "ORIONLOGMANAGER" };
                case "ORIONLOGMANAGER": return new[] { "NPM", "SAM", "VMAN" };
                case "NAM": return new[] { "SAM", "WPM", "ORIONLOGMANAGER" };
                case "TOOLSETWEB": return new[] { "NPM", "NCM", "NAM" };
                case "DPAINTEGRATIONMODULE": return new[] { "SAM", "WPM", "VMAN" };
                case "PM": return new[] { "SAM", "NCM", "SCM" };
                // Unknown ids add nothing, so input made only of unknown ids returns an empty
                // array.
                default: return new string[0];
            }
        }
    }
}
