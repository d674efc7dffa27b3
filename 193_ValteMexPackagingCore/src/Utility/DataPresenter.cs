/*
 * Turns a package set changeset into a readable multi-line text report. FormatPackageSetChanges
 * writes the changeset's own text, then five fixed sections: unchanged, install, uninstall,
 * upgrade and downgrade. Each section goes through LogSection as pairs of package identifiers, and
 * FormatPackage renders each side of a pair.
 */
using System;
using System.Linq;
using System.Text;
using ValteMex.Packaging.Contract;

namespace ValteMex.Packaging.Core.Utility
{
    /// <summary>
    /// Utility methods for string conversion
    /// </summary>
    public static class DataPresenter
    {
        /// <summary>
        /// Formatts set changes into string
        /// </summary>
        /// <param name="changeset">changeset to format</param>
        /// <returns>formatted string</returns>
        public static string FormatPackageSetChanges(IPackageSetChanges changeset)
        {
            // A null changeset gives an empty string rather than a report of empty sections.
            if (changeset == null)
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.AppendLine(changeset.ToString());

            // Each pair is read as (new, old). Unchanged packages pair with themselves so they
            // print once. Installs have no old side, so they print as "None ---> pkg". Uninstalls
            // have no new side, so they print as "pkg ---> None".
            LogSection(changeset.WithoutChange.Select(pkg => new Tuple<IPackageIdentifier, IPackageIdentifier>(pkg, pkg)), "NOT CHANGE", sb);
            LogSection(changeset.ToInstall.Select(pkg => new Tuple<IPackageIdentifier, IPackageIdentifier>(pkg, null)), "INSTALL", sb);
            LogSection(changeset.ToUninstall.Select(pkg => new Tuple<IPackageIdentifier, IPackageIdentifier>(null, pkg)), "UNINSTALL", sb);
            LogSection(changeset.ToUpgrade, "UPGRADE", sb);
            LogSection(changeset.ToDowngrade, "DOWNGRADE", sb);

            return sb.ToString();
        }

        private static void LogSection(
            System.Collections.Generic.IEnumerable<System.Tuple<IPackageIdentifier, IPackageIdentifier>> changes,
                                       string sectionName, StringBuilder output)
        {
            // Lines end in a literal \r\n whatever the platform's newline, unlike the AppendLine
            // above.
            output.AppendFormat("Packages to {0}\r\n", sectionName);

            if (changes != null && !changes.IsEmpty())
            {
                foreach (var pair in changes)
                {
                    // This compares references, so an upgrade pair holding two distinct objects
                    // always prints in arrow form.
                    if (pair.Item1 == pair.Item2)
                    {
                        output.AppendFormat("\t{0}\r\n", FormatPackage(pair.Item1));
                    }
                    else
                    {
                        // The second item (old) is printed before the first item (new), giving
                        // "old ---> new".
                        output.AppendFormat("\t{0}   --->   {1}\r\n", FormatPackage(pair.Item2), FormatPackage(pair.Item1));
                    }
                }
            }
            else
            {
                // An empty or null section still prints its header followed by a single "None"
                // line.
                output.AppendFormat("\t{0}\r\n", "None");
            }
        }

        private static string FormatPackage(IPackageIdentifier package)
        {
            if (package == null)
            {
                return "None";
            }

            // Produces "id [version]", using the version's own string form.
            return string.Format("{0} [{1}]", package.PackageId.Value, package.Version);
        }
    }
}
