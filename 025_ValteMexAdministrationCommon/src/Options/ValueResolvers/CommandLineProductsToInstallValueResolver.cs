/*
 * Normalises a comma-separated product list by trimming and lowercasing each entry, so " NPM, Sam
 * " becomes "npm,sam". A missing or empty value gives null, and empty entries are kept, as in
 * "a,,b".
 */
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Common.Options.ValueResolvers
{
    internal class CommandLineProductsToInstallValueResolver : ValueResolverBase<string>
    {
        protected override string GetValue(string optionName, IDictionary<string, string> options)
        {
            options.TryGetValue(optionName, out var value);

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var licensesToImport = value.Split(',').Select(product => product.Trim().ToLowerInvariant());

            return string.Join(",", licensesToImport);
        }
    }
}
