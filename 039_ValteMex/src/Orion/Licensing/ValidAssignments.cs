/*
 * Describes which license consumers an assignment may target and how many assignments remain, and
 * enumerates the allowed consumers. MatchesAll accepts a set of requested consumers only if every
 * one is in the allowed list and their count does not exceed AvailableAssignments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public class ValidAssignments :
        IEnumerable<ILicenseConsumer>
    {
        private readonly IReadOnlyCollection<ILicenseConsumer> _consumers;

        public int AvailableAssignments { get; }

        public ValidAssignments(IReadOnlyCollection<ILicenseConsumer> consumers, int availableAssignments)
        {
            if (consumers == null)
            {
                throw new ArgumentNullException("consumers");
            }

            _consumers = consumers;
            AvailableAssignments = availableAssignments;
        }

        public bool MatchesAll(ILicenseConsumerIdentity consumer)
        {
            if (consumer == null)
            {
                throw new ArgumentNullException("consumer");
            }

            // Wraps the single consumer so it goes through the same membership and count rules;
            // with AvailableAssignments at 0 the result is false.
            return MatchesAll(new[] { consumer });
        }

        public bool MatchesAll(IReadOnlyCollection<ILicenseConsumerIdentity> consumers)
        {
            if (consumers == null)
            {
                throw new ArgumentNullException("consumers");
            }

            if (!consumers.Any())
            {
                throw new InvalidAssignmentException("Empty list of consumers is not valid for license assignment.");
            }

            // Membership uses the elements' own equality, which for pools and servers compares Id
            // within each kind.
            var consumersMatch =
                consumers.All(consumer => _consumers.Contains(consumer));

            // Duplicates count separately: with AvailableAssignments at 2, requesting [A, A, B]
            // fails even if A and B are both allowed, because 3 exceeds 2.
            var assignmentsAvailable =
                consumers.Count <= AvailableAssignments;

            return consumersMatch && assignmentsAvailable;
        }

        /// <summary>
        /// Shared instance with no consumers and no assignments, so MatchesAll returns false for
        /// any non-empty request.
        /// </summary>
        public static readonly ValidAssignments Empty =
            new ValidAssignments(new ILicenseConsumer[0], 0);

        public override string ToString()
        {
            var consumers =
                _consumers.Format(Environment.NewLine).DefaultIfEmpty("NONE");
            
            return $@"[
AvailableAssignments: {AvailableAssignments}, 
Consumers:
{consumers}
]";
        }

        public IEnumerator<ILicenseConsumer> GetEnumerator()
        {
            return _consumers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
