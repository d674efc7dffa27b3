/*
 * Turns lists of installed products and update candidates into update suggestions. The hotfix
 * filter matches candidates to installed products on the same Major.Minor line. The product filter
 * keeps only candidates newer than the installed version. Both then keep the highest version for
 * each Id. Each survivor is looked up in the filtered catalog and mapped to a
 * SuggestedApplicableUpdate, with its display version and release notes filled in.
 */
namespace ValteMex.Administration.Installer.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Administration.Common.Installer;
    using ValteMex.Administration.Common.ObjectModel;
    using ValteMex.Administration.Contract.Installer.Session.ProductConfiguration;
    using ValteMex.Administration.Contract.Logger;
    using ValteMex.Administration.Contract.Utils;
    using ValteMex.Administration.DataProviders;
    using ValteMex.Administration.DataProviders.Exceptions;
    using ValteMex.Administration.ProductCatalog.Model;
    using ValteMex.ReleaseManagement.Model;

    public class ApplicableUpdatesFilter : IApplicableUpdatesFilter
    {
        private readonly IDisplayVersionFormatter displayVersionFormatter;
        private readonly ILogger logger;

        private readonly IFilteredCatalogPackagesProvider packagesProvider;

        public ApplicableUpdatesFilter(
            IDisplayVersionFormatter displayVersionFormatter,
            IFilteredCatalogPackagesProvider packagesProvider,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(displayVersionFormatter, nameof(displayVersionFormatter));
            Require.NotNull(packagesProvider, nameof(packagesProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.displayVersionFormatter = displayVersionFormatter;
            this.packagesProvider = packagesProvider;
            this.logger = loggerFactory(this.GetType());
        }

        /// <summary>
        /// A candidate is kept when some installed product has the same Id and the same Major and
        /// Minor version. Its patch version may be higher, equal or lower than the installed one.
        /// Example: installed 5.2.1 with candidates 5.2.3, 5.2.7 and 5.4.0 gives only 5.2.7. The
        /// grouping is materialised by ToList, but the final Select is deferred, so catalog lookups
        /// and any PackageNotFoundException happen when the caller enumerates.
        /// </summary>
        public IEnumerable<SuggestedApplicableUpdate> GetHotfixApplicableUpdates(
            ICollection<ProductModel> installedProducts, ICollection<IUpdateCandidate> updateCandidates)
        {
            Require.NotNull(installedProducts);
            Require.NotNull(updateCandidates);

            this.logger.Debug(
                $"GetHotfixApplicableUpdates() started with {installedProducts.Count} installedProducts and {updateCandidates.Count} updateCandidates");

            return updateCandidates
                .Where(
                    item => installedProducts.Any(
                        product =>
                            {
                                if (product.Version.Major.Equals(item.Version.Major)
                                    && product.Version.Minor.Equals(item.Version.Minor))
                                {
                                    // Reached only when Major and Minor already match, so the Id
                                    // check decides the result.
                                    return product.Id.Equals(item.Id);
                                }

                                return false;
                            }))
                .GroupBy(m => m.Id).Select(g => g.OrderByDescending(el => el.Version).First()).ToList().Select(
                    this.ToSuggestedApplicableUpdate);
        }

        /// <summary>
        /// A candidate survives only if an installed product has its Id and a strictly lower
        /// version. Example: installed 5.2.1 with candidates 5.2.1 and 5.3.0 gives only 5.3.0. As
        /// in the hotfix filter, catalog lookups run lazily during enumeration.
        /// </summary>
        public IEnumerable<SuggestedApplicableUpdate> GetProductApplicableUpdates(
            ICollection<ProductModel> installedProducts, ICollection<IUpdateCandidate> updateCandidates)
        {
            Require.NotNull(installedProducts);
            Require.NotNull(updateCandidates);

            // An empty candidate list returns at once, so nothing is logged for it.
            if (updateCandidates.Count == 0)
            {
                return Enumerable.Empty<SuggestedApplicableUpdate>();
            }

            this.logger.Debug(
                $"GetProductApplicableUpdates() started with {installedProducts.Count} installedProducts and {updateCandidates.Count} updateCandidates");

            return updateCandidates.Where(
                    item => installedProducts.Any(
                        product => product.Id.Equals(item.Id) && item.Version > product.Version))
                .GroupBy(m => m.Id).Select(g => g.OrderByDescending(el => el.Version).First()).ToList().Select(
                    this.ToSuggestedApplicableUpdate);
        }

        /// <summary>
        /// Resolves the candidate's Id and Version to a catalog ProductModel. A missing package
        /// throws rather than being skipped, so one unknown candidate stops the whole enumeration.
        /// </summary>
        private SuggestedApplicableUpdate ToSuggestedApplicableUpdate(IUpdateCandidate updateCandidate)
        {
            var possibleUpdate =
                this.packagesProvider.Find(new PackageReference(updateCandidate.Id, updateCandidate.Version));
            if (possibleUpdate is null)
            {
                throw new PackageNotFoundException(updateCandidate.Id, updateCandidate.Version);
            }

            return this.ToSuggestedApplicableUpdate(possibleUpdate);
        }

        /// <summary>
        /// Copies the catalog product into the suggestion DTO, turning the version into a string.
        /// Null release notes become an empty string.
        /// </summary>
        private SuggestedApplicableUpdate ToSuggestedApplicableUpdate(ProductModel product)
        {
            return new SuggestedApplicableUpdate
                       {
                           Id = product.Id,
                           Name = product.Name,
                           Version = product.Version.ToString(),
                           DisplayVersion = this.displayVersionFormatter.GetDisplayVersion(product),
                           Stage = product.Stage,
                           ReleaseNotes = product.GetReleaseNotes() ?? string.Empty
                       };
        }
    }
}
