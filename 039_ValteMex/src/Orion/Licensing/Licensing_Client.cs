/*
 * Decides whether a license may join the set already assigned to a consumer. It does this through
 * a family of ILicenseKeeperTrait classes. Each CanAccept first checks that the candidate is the
 * kind of license it handles, then checks the other assigned licenses for conflicts or count
 * limits. Most of these rules remove the candidate from the assigned set with Except before
 * checking, so a license already in the set does not block itself. AssignmentChange records one
 * license being assigned to or revoked from one consumer, and Merge folds many such records into
 * their net effect. A ClaimsPrincipal extension asks a license-assignment authorization object
 * whether the principal may assign a given license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace ValteMex.Orion.Licensing
{
    /// <summary>
    /// Accepts an additional-poller license only while fewer than the configured number of other
    /// additional pollers are assigned.
    /// </summary>
    internal class AcceptAdditionalPollerTrait : ILicenseKeeperTrait
    {
        private readonly int _pollerLimit;

        /// <summary>
        /// A limit of zero or less is rejected, because with such a limit no additional poller
        /// could ever be accepted.
        /// </summary>
        public AcceptAdditionalPollerTrait(int pollerLimit)
        {
            if (pollerLimit <= 0)
                throw new ArgumentOutOfRangeException(nameof(pollerLimit), pollerLimit,
                    "Maximum allowed amount of stackable additional poller licenses must be greater than 0.");

            _pollerLimit = pollerLimit;
        }

        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsAdditionalPoller(licenseToAssign))
                return false;

            // Except removes the candidate and also collapses duplicates, so this counts only the
            // distinct other additional pollers. With a limit of 2, one other gives 1 < 2 and is
            // accepted; two others give 2 and are refused.
            int amountIncludingCandidate = assignedLicenses.Except(new[] { licenseToAssign })
                .Count(license => KnownLicenses.IsAdditionalPoller(license));
            return amountIncludingCandidate < _pollerLimit;
        }
    }

    /// <summary>
    /// Allows at most one additional website per consumer: the candidate is refused when any other
    /// additional website is already assigned.
    /// </summary>
    internal class AcceptAdditionalWebsiteTrait : ILicenseKeeperTrait
    {
        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsAdditionalWebsite(licenseToAssign))
                return false;

            bool hasOtherAdditionalWebsite = assignedLicenses.Except(new[] { licenseToAssign })
                .Any(license => KnownLicenses.IsAdditionalWebsite(license));
            return !hasOtherAdditionalWebsite;
        }
    }

    /// <summary>
    /// Accepts a blanket license only when no other blanket or additional poller is assigned and
    /// the number of stackable pollers stays under the limit.
    /// </summary>
    public class AcceptBlanketPollerTrait : ILicenseKeeperTrait
    {
        private readonly int _stackableLimit;

        public AcceptBlanketPollerTrait(int stackableLimit)
        {
            if (stackableLimit <= 0)
                throw new ArgumentOutOfRangeException(nameof(stackableLimit), stackableLimit,
                    "Maximum allowed amount of stackable additional poller licenses must be greater than 0.");

            _stackableLimit = stackableLimit;
        }

        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsAdditionalBlanket(licenseToAssign))
                return false;

            bool hasOtherAdditionalBlankets = assignedLicenses.Except(new[] { licenseToAssign }).Any(license =>
                KnownLicenses.IsAdditionalBlanket(license) ||
                KnownLicenses.IsAdditionalPoller(license));
            if (hasOtherAdditionalBlankets)
                return false;

            // Unlike the check above, this count runs over the whole assigned collection, with the
            // candidate and any duplicates included. With a limit of 3 and three stackable pollers
            // assigned, the blanket is refused.
            return assignedLicenses.Count(license => KnownLicenses.IsStackablePoller(license)) < _stackableLimit;
        }
    }

    /// <summary>
    /// Uses the same exclusivity as the poller blanket rule, but checks against other blankets and
    /// additional websites, and has no count limit.
    /// </summary>
    public class AcceptBlanketWebsiteTrait : ILicenseKeeperTrait
    {
        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsAdditionalBlanket(licenseToAssign))
                return false;

            bool hasOtherAdditionalBlankets = assignedLicenses.Except(new[] { licenseToAssign })
                .Any(license => KnownLicenses.IsAdditionalBlanket(license) || KnownLicenses.IsAdditionalWebsite(license));
            return !hasOtherAdditionalBlankets;
        }
    }

    public class AcceptCoreModuleTrait : ILicenseKeeperTrait
    {
        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsCoreModule(licenseToAssign))
                return false;

            // A core module cannot sit beside another core module or any additional poller or
            // website. The candidate itself is excluded, so a core module already in the set still
            // passes.
            bool hasIncompatible = assignedLicenses.Except(new[] { licenseToAssign })
                .Any(license => KnownLicenses.IsCoreModule(license) ||
                                KnownLicenses.IsAdditionalPoller(license) ||
                                KnownLicenses.IsAdditionalWebsite(license));
            return !hasIncompatible;
        }
    }

    internal class AcceptHAPoolTrait : ILicenseKeeperTrait
    {
        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsHAPool(licenseToAssign))
                return false;

            // Allows only one HA pool per consumer; an equal license already in the set is removed
            // by Except and does not count.
            var hasOtherHAPools = assignedLicenses.Except(new[] { licenseToAssign })
                .Any(license => KnownLicenses.IsHAPool(license));
            return !hasOtherHAPools;
        }
    }

    internal class AcceptOrionModuleLicense : ILicenseKeeperTrait
    {
        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsOrionModule(licenseToAssign))
                return false;

            // Cumulative Orion modules skip the duplicate check and are accepted whatever else is
            // assigned.
            if (licenseToAssign.IsCumulative())
                return true;

            // A non-cumulative module is refused when the other assigned licenses contain one
            // equal to the candidate's family identity. As a result, only one module of a family
            // is kept.
            return !assignedLicenses.Except(new[] { licenseToAssign }).Contains(licenseToAssign.ToFamilyIdentity());
        }
    }

    public class AcceptStackablePollerTrait : ILicenseKeeperTrait
    {
        private readonly int _pollerAndStackableLimit;

        public AcceptStackablePollerTrait(int pollerAndStackableLimit)
        {
            if (pollerAndStackableLimit <= 0)
                throw new ArgumentOutOfRangeException(nameof(pollerAndStackableLimit), pollerAndStackableLimit,
                    "Maximum allowed amount of stackable additional poller licenses must be greater than 0.");

            _pollerAndStackableLimit = pollerAndStackableLimit;
        }

        public bool CanAccept(IReadOnlyCollection<License> assignedLicenses, License licenseToAssign)
        {
            if (assignedLicenses == null)
                throw new ArgumentNullException(nameof(assignedLicenses));

            if (licenseToAssign == null)
                throw new ArgumentNullException(nameof(licenseToAssign));

            if (!KnownLicenses.IsStackablePoller(licenseToAssign))
                return false;

            // Stackable and additional pollers share one limit. The assigned collection is counted
            // as given, without removing the candidate. With a limit of 2 and one stackable plus
            // one additional poller assigned, a further stackable poller is refused.
            return assignedLicenses.Count(license => KnownLicenses.IsStackablePoller(license) ||
                                                     KnownLicenses.IsAdditionalPoller(license)) <
                   _pollerAndStackableLimit;
        }
    }

    /// <summary>
    /// An immutable record of one license being assigned to one consumer (Assigned is true) or
    /// revoked from it (Assigned is false).
    /// </summary>
    public class AssignmentChange
    {
        public AssignmentChange(LicenseAssignment assignment, bool assigned)
        {
            if (assignment == null)
                throw new ArgumentNullException(nameof(assignment));

            Assignment = assignment;
            Assigned = assigned;
        }

        public bool Assigned { get; }

        public LicenseAssignment Assignment { get; }

        /// <summary>
        /// Matches on the consumer alone, using the Equals of the assignment's consumer.
        /// </summary>
        public bool IsFor(ILicenseConsumerIdentity consumer)
        {
            if (consumer == null)
                throw new ArgumentNullException(nameof(consumer));

            return Assignment.Consumer.Equals(consumer);
        }

        public override string ToString()
        {
            return $"[Assigned: {Assigned}, Assignment: {Assignment}]";
        }

        /// <summary>
        /// A shared zero-length collection for callers that have no changes; an empty array holds
        /// nothing that could be altered.
        /// </summary>
        public static IReadOnlyCollection<AssignmentChange> Empty { get; } = new AssignmentChange[0];

        public static AssignmentChange Revoke(ILicenseIdentity license, ILicenseConsumerIdentity consumer)
        {
            if (license == null)
                throw new ArgumentNullException(nameof(license));
            if (consumer == null)
                throw new ArgumentNullException(nameof(consumer));

            return new AssignmentChange(new LicenseAssignment(license, consumer), false);
        }

        public static AssignmentChange Assign(ILicenseIdentity license, ILicenseConsumerIdentity consumer)
        {
            if (license == null)
                throw new ArgumentNullException(nameof(license));
            if (consumer == null)
                throw new ArgumentNullException(nameof(consumer));

            return new AssignmentChange(new LicenseAssignment(license, consumer), true);
        }

        /// <summary>
        /// A single change is returned as it is. Otherwise each assign counts +1 and each revoke
        /// counts -1. For example, assign, revoke, assign sums to +1 and yields an assign, while
        /// assign then revoke sums to 0 and yields null, meaning no net change.
        /// </summary>
        private static AssignmentChange MergeOrDefault(LicenseAssignment assignment, AssignmentChange[] changes)
        {
            if (assignment == null)
                throw new ArgumentNullException(nameof(assignment));
            if (changes == null)
                throw new ArgumentNullException(nameof(changes));

            if (changes.Length == 1) return changes.First();

            int changeCoefficient = changes.Select(change => change.Assigned ? 1 : -1).Sum();
            if (changeCoefficient == 0) return null;

            bool assigned = changeCoefficient > 0;
            return new AssignmentChange(assignment, assigned);
        }

        public static IReadOnlyCollection<AssignmentChange> Merge(IEnumerable<AssignmentChange> left,
            IEnumerable<AssignmentChange> right)
        {
            if (left == null)
                throw new ArgumentNullException(nameof(left));
            if (right == null)
                throw new ArgumentNullException(nameof(right));

            // Changes from both sides are grouped by equal assignment and each group is folded
            // with MergeOrDefault. Groups that cancel out are dropped, so the result holds at most
            // one change per assignment.
            return left.Concat(right)
                .GroupBy(@event => @event.Assignment)
                .Select(grouping => MergeOrDefault(grouping.Key, grouping.ToArray()))
                .Where(change => change != null)
                .ToArray();
        }
    }

    internal static class AuthorizationExtensions
    {
        public static bool CanAssign(this ClaimsPrincipal principal, License license)
        {
            if (principal == null)
                throw new ArgumentNullException(nameof(principal));

            if (license == null)
                throw new ArgumentNullException(nameof(license));

            // A new authorization object is built from the principal on every call, and its
            // IsAllowed decides the result.
            LicenseAssignmentAuthorization authorization = new LicenseAssignmentAuthorization(principal);
            return authorization.IsAllowed(license);
        }
    }
}
