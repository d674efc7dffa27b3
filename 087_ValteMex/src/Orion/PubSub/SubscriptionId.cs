/*
 * Value-type key for a subscription, built from an owner, a unique name and a Scope. The
 * constructor rejects a blank owner or name, but default(SubscriptionId) skips it and leaves both
 * null. Equality compares all three parts, and the hash is taken from the ToString text.
 */
using System;

namespace ValteMex.Orion.PubSub
{
    public struct SubscriptionId
    {
        public string Owner { get; }
        public string UniqueName { get; }

        /// <summary>
        /// NOTIFICATION SCOPE - indicates where the subscribed notification should be observed
        /// </summary>
        public Scope Scope { get; }

        public SubscriptionId(
            string owner,
            string uniqueName,
            Scope scope = Scope.Engine)
        {
            if (string.IsNullOrWhiteSpace(owner))
            {
                throw new ArgumentException("Value can not be null or empty.", nameof(owner));
            }
            if (string.IsNullOrWhiteSpace(uniqueName))
            {
                throw new ArgumentException("Value can not be null or empty.", nameof(uniqueName));
            }

            Owner = owner;
            UniqueName = uniqueName;
            Scope = scope;
        }

        /// <summary>
        /// Joins the parts with dots; for example ("PubSub", "Indication") with the default scope
        /// gives "PubSub.Indication.Engine".
        /// </summary>
        public override string ToString()
        {
            return $"{Owner}.{UniqueName}."
                   + Scope;
        }

        /// <summary>
        /// String comparison with == is ordinal and case-sensitive, so "pubsub" and "PubSub" count
        /// as different owners.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SubscriptionId subscriptionId)
            {
                return Owner == subscriptionId.Owner
                       && UniqueName == subscriptionId.UniqueName
                       && Scope == subscriptionId.Scope;
            }

            return false;
        }

        /// <summary>
        /// Ids that are equal give the same text and therefore the same hash. Owner "a.b" with name
        /// "c" also gives the text "a.b.c.Engine", as does owner "a" with name "b.c", so the two
        /// share a hash but are not equal.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
