/*
 * Builds package requirement constraints from requirement files. The result always carries a
 * required list and a conflicted list, and both are empty here.
 */
namespace ValteMex.Packaging.Core.Loaders
{
    using ValteMex.Packaging.Contract;
    using ValteMex.Packaging.Contract.Repository;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Schema;

    public class PackageRequirementsXmlLoader
    {
        public IConstraints LoadFromFiles(Func<IEnumerable<string>> fileNameProvider)
        {
            // Because both sequences are empty, callers see no required packages and no
            // conflicting packages.
            var required = Enumerable.Empty<IPackageSpec>();
            var conflicts = Enumerable.Empty<IPackageSpec>();

            return new Constraints(required, conflicts);
        }
    }
}
