/*
 * Repairs a license store against the assignments it was built from. Reconcile drops assignments
 * whose consumer the store does not know. It then revokes assignments that point at licenses
 * missing from the store and asks the store for replacements in a fixed consumer-then-license
 * order. Finally it lets the store auto-assign. All work happens through calls on the passed
 * store, and the class keeps no state besides its logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Orion.Licensing.Contract;
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing
{
    public class LicenseStoreIntegrity : ILicenseStoreIntegrity
    {
        private static readonly Log Log = new Log();

        public void Reconcile(LicenseStore store, IReadOnlyCollection<LicenseAssignment> assignments)
        {
            if (store == null)
                throw new ArgumentNullException("store");
            if (assignments == null)
                throw new ArgumentNullException("assignments");

            using (Log.Block())
            {
                // An empty collection skips the repair pass entirely, but AutoAssign below still
                // runs in every case.
                if (assignments.Any())
                    ReconcileInvalidAssignments(store, assignments);

                store.AutoAssign();
            }
        }

        private static void ReconcileInvalidAssignments(LicenseStore store, IReadOnlyCollection<LicenseAssignment> assignments)
        {
            var licenses = store.FindAllLicenses();
            var consumers = store.FindAllConsumers();

            // Join keeps an assignment once for each consumer equal to its Consumer, so an
            // assignment with no matching consumer drops out; a result shorter than the input
            // means some were dropped.
            var validAssignments = FindAssignmentsToKnownConsumers(assignments, consumers);
            if (assignments.Count != validAssignments.Length)
            {
                Log.Debug("Found assignments to unknown consumers, removing.");

                // Except is set-based, so the revoked array holds each dropped assignment once,
                // even if it appeared twice in the input.
                var removedAssignments = assignments.Except(validAssignments).ToArray();
                store.RecordRevoke(removedAssignments);
            }

            // Only the assignments that passed the consumer check are tested against the store's
            // licenses.
            var assignmentsWithoutLicenses = FindAssignmentsWithoutLicense(validAssignments, licenses);
            if (assignmentsWithoutLicenses.Any())
            {
                Log.Debug("Found assignments of unknown licenses, trying to reconcile.");

                ReconcileAssignmentsWithoutLicense(assignmentsWithoutLicenses, store);
            }
        }

        private static void ReconcileAssignmentsWithoutLicense(IReadOnlyCollection<LicenseAssignment> assignments, LicenseStore store)
        {
            // Every orphaned assignment is revoked before any replacement is requested, so
            // replacements are made after the old entries are gone.
            store.RecordRevoke(assignments);

            var comparer = new AssignmentsStableComparer(store.FindOneConsumer);

            // Sorting with the comparer makes the replacement order independent of the input
            // order; for example, assignments for consumers B and A are handled A first.
            foreach (var assignment in assignments.OrderBy(x => x, comparer))
                store.AutoAssignReplacementTo(assignment.License, assignment.Consumer);
        }

        private static LicenseAssignment[] FindAssignmentsWithoutLicense(IEnumerable<LicenseAssignment> assignments, IReadOnlyCollection<License> licenses)
        {
            // This is a linear Equals search for each assignment, so the cost grows with
            // assignments times licenses.
            return assignments.Where(assignment => !licenses.Any(license => license.Equals(assignment.License))).ToArray();
        }

        private static LicenseAssignment[] FindAssignmentsToKnownConsumers(IEnumerable<LicenseAssignment> assignments, IEnumerable<ILicenseConsumer> consumers)
        {
            return assignments.Join(consumers, assignment => assignment.Consumer, consumer => consumer, (assignment, consumer) => assignment).ToArray();
        }

        private class AssignmentsStableComparer : IComparer<LicenseAssignment>
        {
            private readonly Func<ILicenseConsumerIdentity, ILicenseConsumer> _findConsumerFunc;

            public AssignmentsStableComparer(Func<ILicenseConsumerIdentity, ILicenseConsumer> findConsumerFunc)
            {
                _findConsumerFunc = findConsumerFunc;
            }

            /// <summary>
            /// Both consumers are resolved through the store lookup on every comparison and ordered
            /// by their own CompareTo; only when the consumers tie does the license order decide.
            /// </summary>
            public int Compare(LicenseAssignment x, LicenseAssignment y)
            {
                var consumerX = _findConsumerFunc(x.Consumer);
                var consumerY = _findConsumerFunc(y.Consumer);

                int value = consumerX.CompareTo(consumerY);
                if (value != 0)
                    return value;

                return x.License.CompareTo(y.License);
            }
        }
    }
}
