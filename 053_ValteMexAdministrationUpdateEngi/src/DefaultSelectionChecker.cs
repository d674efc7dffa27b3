/*
 * Decides whether the default product list should be preselected. On a scalability engine the
 * answer is always yes. Otherwise the list must be non-empty, the SelectProductsByDefault option
 * must be on, and the request must not conflict with what is installed, where "EOC" and any other
 * product count as incompatible. Requested ids are compared case-insensitively with the invariant
 * culture.
 */
using System;
using System.Linq;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdateEngine
{
    public class DefaultSelectionChecker : IDefaultSelectionChecker
    {
        private readonly IMainPollerPackagesDetector mainPollerPackagesDetector;
        private readonly IOptions options;
        private readonly ICurrentSetupInfo currentSetupInfo;

        public DefaultSelectionChecker(IMainPollerPackagesDetector mainPollerPackagesDetector, IOptions options, ICurrentSetupInfo currentSetupInfo)
        {
            Require.NotNull(mainPollerPackagesDetector, nameof(mainPollerPackagesDetector));
            Require.NotNull(currentSetupInfo, nameof(currentSetupInfo));
            Require.NotNull(options, nameof(options));
            this.mainPollerPackagesDetector = mainPollerPackagesDetector;
            this.currentSetupInfo = currentSetupInfo;
            this.options = options;
        }

        /// <summary>
        /// The scalability-engine check short-circuits, so the array is only inspected on the main
        /// engine, where it must not be null because Any() is called on it.
        /// </summary>
        public bool ShouldSelectProductsByDefault(string[] productsByDefault) => mainPollerPackagesDetector.IsScalabilityEngine || ShouldSelectProductsByDefaultOnMainEngine(productsByDefault);

        private bool ShouldSelectProductsByDefaultOnMainEngine(string[] productsByDefault) => productsByDefault.Any() && options.SelectProductsByDefault && !AreRequestedAndInstalledProductsConflicting(productsByDefault);

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as (only EOC requested and
        /// something else installed) or (something else requested and EOC installed). Example:
        /// ["eoc"] with a non-EOC product installed is a conflict, and so is ["X", "EOC"] with EOC
        /// installed.
        /// </summary>
        private bool AreRequestedAndInstalledProductsConflicting(string[] requestedProducts) => IsOnlyEocRequested(requestedProducts) && IsOtherProductInstalled() || IsOtherProductRequested(requestedProducts) && IsEocInstalled();

        private bool IsOnlyEocRequested(string[] specifiedProducts) => specifiedProducts.Length == 1 && AreIdsEqual(specifiedProducts[0], "EOC");

        /// <summary>
        /// An empty installed list yields false here and in IsEocInstalled, so nothing installed
        /// never conflicts.
        /// </summary>
        private bool IsOtherProductInstalled() => currentSetupInfo.Products.Any(x => !x.IsEqual("EOC"));

        private bool IsEocInstalled() => currentSetupInfo.Products.Any(x => x.IsEqual("EOC"));

        private static bool IsOtherProductRequested(string[] specifiedProducts) => specifiedProducts.Any(x => !AreIdsEqual(x, "EOC"));

        private static bool AreIdsEqual(string id1, string id2) => string.Equals(id1, id2, StringComparison.InvariantCultureIgnoreCase);
    }
}
