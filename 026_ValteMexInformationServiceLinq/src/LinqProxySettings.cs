using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ValteMex.InformationService.Linq
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Sw")]
    public class LinqProxySettings
    {
        /// <summary>
        /// Invariant culture by default, so stored numbers and dates are read the same on every
        /// machine whatever the local culture.
        /// </summary>
        public LinqProxySettings()
        {
            StorageCulture = CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// By default, respect navigation properties and bind hierarchical entries, e.g. NPM/Router/Interfaces, to class properties.
        /// For backwards compatibility, this can be switched off and we can fall back to the old behavior (simple grouping/appending).
        /// </summary>
        public bool DisableHierarchicalBinding { get; set; }

        /// <summary>
        /// StorageCulture behaviors
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public CultureInfo StorageCulture { get; set; }
    }
}
