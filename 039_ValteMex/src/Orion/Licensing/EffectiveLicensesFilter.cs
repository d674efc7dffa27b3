/*
 * Reduces a set of licenses to the effective ones. Each license is wrapped with its priority and
 * grouped by product family. Each group is then sorted by the priority evaluator and cleared of
 * repeated identities and of alike licenses with a different priority. Each family yields only its
 * first survivor unless one of its licenses is cumulative. The Core family also gets its
 * additional blanket licenses when none was yielded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Orion.Licensing.Equivalence;

using static System.StringComparer;

namespace ValteMex.Orion.Licensing
{
    internal class EffectiveLicensesFilter<T>
        where T : ILicenseDetail
    {
        private readonly ILicensePriorityEvaluator<T> _licensePriorityEvaluator;
        private readonly ILicenseLikenessComparer _likenessComparer;

        public EffectiveLicensesFilter(ILicensePriorityEvaluator<T> licensePriorityEvaluator, ILicenseLikenessComparer likenessComparer)
        {
            _licensePriorityEvaluator = licensePriorityEvaluator ?? throw new ArgumentNullException(nameof(licensePriorityEvaluator));
            _likenessComparer = likenessComparer ?? throw new ArgumentNullException(nameof(likenessComparer));
        }

        /// <summary>
        /// Groups the licenses by product family and returns the effective ones of each family.
        /// </summary>
        /// <param name="licenses"></param>
        /// <returns>Effective licenses</returns>
        public IEnumerable<T> Filter(IEnumerable<T> licenses)
        {
            // Filter is an iterator, so this check fires on the first enumeration, not at the
            // call.
            if (licenses == null)
            {
                throw new ArgumentNullException(nameof(licenses));
            }

            // The GroupBy and ToArray below evaluate each license's priority once, before any
            // family is yielded.
            var licensesAsLikeness = licenses.Select(license => new LicenseLikenessModel<T>(license, _licensePriorityEvaluator.GetLicensePriority(license)));
            var grpByProducts = licensesAsLikeness.GroupBy(x => x.FamilyIdentity).ToArray();

            foreach (var g in grpByProducts)
            {
                var forProduct = g.OrderBy(x => x.License, _licensePriorityEvaluator).ToArray();
                var effectiveLicenses = GetEffectiveLicenses(forProduct);

                // For a family whose ProductName is Core in any letter case, this flag stays true
                // until a yielded license is an additional blanket.
                var needAdditionalBlanket = OrdinalIgnoreCase.Equals(g.Key.ProductName, "Core");
                var limit = GetEffectiveLimit(forProduct);

                foreach (var licenseModel in effectiveLicenses.Take(limit))
                {
                    yield return licenseModel.License;
                    if (needAdditionalBlanket && licenseModel.IsAdditionalBlanket)
                    {
                        needAdditionalBlanket = false;
                    }
                }

                if (!needAdditionalBlanket) continue;
                // This runs only for Core when no blanket was yielded above. Blankets are filtered
                // only against each other, so earlier non-blanket licenses cannot suppress them.
                var additionalBalnkets = forProduct.Where(l => l.IsAdditionalBlanket).ToArray();
                var effectiveBlankets = GetEffectiveLicenses(additionalBalnkets);
                foreach (var balnket in effectiveBlankets.Take(limit))
                {
                    yield return balnket.License;
                }
            }
        }

        private IEnumerable<LicenseLikenessModel<T>> GetEffectiveLicenses(IList<LicenseLikenessModel<T>> licenseCheckList)
        {
            return licenseCheckList.Where((item, index) =>
            {
                // Take(index) looks at every earlier entry of the full sorted list, including
                // entries this filter already dropped.
                if (licenseCheckList.Take(index).Any(x => x.Identity.Equals(item.Identity)))
                {
                    return false;
                }

                // Example: the sorted list [A, B with A's Identity, C alike A with another
                // priority] keeps only A; C would survive if its priority equalled A's.
                return !licenseCheckList.Take(index).Where(x => _likenessComparer.IsAlike(item, x)).Any(x => !item.Priority.Equals(x.Priority));
            });
        }

        private static int GetEffectiveLimit(IEnumerable<LicenseLikenessModel<T>> licenses)
        {
            // Example: three effective licenses with none cumulative give limit 1, so only the
            // first is yielded.
            return licenses.Any(l => l.IsCumulative) ? int.MaxValue : 1;
        }
    }
}
